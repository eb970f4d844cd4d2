/*
 * Declares ScreenDTO and IScreenResponse, neither with members here.
 */
namespace ScreenService{
public class ScreenDTO{
}
public interface IScreenResponse{
}
}
