/*
 * Holds the settings of one action entry: a label, an enabled flag, a width, an event handler and
 * a style, each a plain property over its field with no checks.
 */
using System;

namespace QUADETOR.UI.App.Share
{
    public class ActionItem
	{
        public enum ActionItemStyleEnum
        {
            Control = 0,
            Actions = 1
        }

        private string _text;
		/// <summary>
		/// A new item starts enabled, 72 wide and in Actions style, with Text and Handler null.
		/// </summary>
		private bool _enabled = true;
		private int _width = 72;
		private EventHandler _handler;
        private ActionItemStyleEnum _itemStyle = ActionItemStyleEnum.Actions;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool Enabled
		{
			get { return _enabled; }
			set{ _enabled = value; }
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

        public ActionItemStyleEnum ActionItemStyle
        {
            get { return _itemStyle; }
            set
            {
                _itemStyle = value;
            }
        }
    }
}
