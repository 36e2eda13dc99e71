using System;

namespace FendaNor.Model
{
	/// <summary>
	/// Base 62 numbers of the ASTM F2897 trace code: digits 0-9 count 0 to 9, A-Z 10 to 35 and
	/// a-z 36 to 61, most significant character first.
	/// </summary>
	public static class Base62
	{
		private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

		// decode a base 62 text to its number; a character outside the set throws
		public static int FromBase62ToString(string code)
		{
			int value = 0;
			foreach (char c in code)
			{
				int digit = Digits.IndexOf(c);
				if (digit < 0)
					throw new ArgumentException(String.Format("Invalid base 62 character '{0}'", c));
				value = value * 62 + digit;
			}
			return value;
		}
	}
}
