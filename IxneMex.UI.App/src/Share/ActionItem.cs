/*
 * Holds one screen action: the caption, the click handler, whether it is enabled, and its width.
 * The width stays 72 unless a screen sets another, as SetConfig sets 80 for Set Logging.
 */
using System;
using System.Windows.Forms;

namespace IxneMex.UI.App.Share
{
    public class ActionItem
    {
        private string _text;
        private EventHandler _handler;
        private bool _enabled = true;
        private int _width = 72;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public EventHandler Handler
        {
            get { return _handler; }
            set { _handler = value; }
        }
    }
}
