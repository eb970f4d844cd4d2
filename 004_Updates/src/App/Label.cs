using AppKit;

namespace App
{
    /// <summary>
    /// A label showing a text, sized to fit it when made.
    /// </summary>
    public class Label : NSTextField
    {
        public Label( string _text )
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
