/*
 * Declares MetaSettings in MetaUI, a class with no members here.
 */
namespace MetaUI{
public class MetaSettings{
}
}
