/*
 * Async string lookup and store keyed by KVPType and key; TrySetValue reports success.
 */
using System.Threading.Tasks;
using SharedWebAPI.Services;
namespace Cerebro.Wisdom.Models{
public interface IKeyValueStore{
Task<string> GetValue(KVPType type, string key);
Task<bool> TrySetValue(KVPType type, string key, string value);
}
}
