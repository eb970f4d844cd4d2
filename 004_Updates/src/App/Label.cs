using AppKit;

namespace G
{
    /// <summary>
    /// A label showing a text, sized to fit it when made.
    /// </summary>
    public class Gt : NSTextField
    {
        public Gt( string _text )
        {
            StringValue = _text;
            SizeToFit();
        }

        public string Value
        {
            get { return StringValue; }
            set { StringValue = value; }
        }
    }
}
