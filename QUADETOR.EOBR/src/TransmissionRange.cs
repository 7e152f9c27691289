namespace QUADETOR.EOBR
{
	/// <summary>
	/// Container for transmission range.
	/// A range of 255 in both characters is reported as the error code "ER".
	/// </summary>
	public class TransmissionRange
	{
		private const char MIN_ASCII_VALUE = '\0';
		private const char MAX_ASCII_VALUE = '\x7f';  
		private const char ASCII_SPACE = ' ';  
		private const char TRANS_ERROR_VALUE = '\xff';  
		private const char ASCII_ERROR_VAL_1 = 'E';
		private const char ASCII_ERROR_VAL_2 = 'R';

		protected char firstChar;
		protected char secondChar;

		public char FirstChar
		{
			get { return this.firstChar; }
		}

		public char SecondChar
		{
			get { return this.secondChar; }
		}

		public TransmissionRange(char first, char second)
		{
			// The error code applies only when both characters are 0xFF. A single 0xFF falls
			// through and is replaced by a space.
			if (first == TRANS_ERROR_VALUE && second == TRANS_ERROR_VALUE)
			{
				// consider this an error flag.
				firstChar = ASCII_ERROR_VAL_1;
				secondChar = ASCII_ERROR_VAL_2;
			}
			else
			{
				// The first character may be any value from 0 to 0x7F, control characters
				// included; ToString then drops it when it is below a space.
				if (first >= MIN_ASCII_VALUE && first <= MAX_ASCII_VALUE)
					firstChar = first;
				else
					firstChar = ASCII_SPACE;

				// The second character must be printable, from space to 0x7F; anything else
				// becomes a space.
				if (second >= ASCII_SPACE && second <= MAX_ASCII_VALUE)
					secondChar = second;
				else
					secondChar = ASCII_SPACE;
			}
		}

		/// <summary>
		/// Each byte maps to the character with the same code, so 0xFF becomes '\xff' and the error
		/// check still applies.
		/// </summary>
		public TransmissionRange(byte first, byte second):this((char)first,(char)second)
		{
		}

		/// <summary>
		/// Displays only the second character if the first is below a space,
		/// else displays both characters firstChar+secondChar.
		/// </summary>
		public override string ToString()
		{
			if (firstChar < ASCII_SPACE)
				return secondChar.ToString();
			else
				return firstChar.ToString() + secondChar.ToString();
		}
	}
}
