/*
 * Maps fixed-width text records to and from the string properties of derived classes by reading
 * attributes through reflection. Parse first checks the record length against the class's
 * RecordLength bounds. It then cuts each StringLayout field out of the input, trims it as
 * TrimInput says, and applies any StringMask replacement to that property. ToString does the
 * reverse, placing each property's value at its positions, filling gaps with PaddingChar and
 * padding the result with spaces up to the record's maximum length. Both methods set the shared
 * _len field from the class attribute.
 */
using System;
using System.Reflection;

namespace RALNOVO.ParserUtils
{
	public abstract class StringLayoutUtility
	{
		public abstract bool IsValid();
		public enum TrimInputMode
		{
			NoTrim = 0,
			Trim,
			TrimStart,
			TrimEnd
		}
		private TrimInputMode _trimInput;
		public TrimInputMode TrimInput
		{
			set { _trimInput = value; }
			get { return _trimInput; }
		}
		private char _paddingChar = ' ';
		public char PaddingChar
		{
			set { _paddingChar = value; }
			get { return _paddingChar; }
		}
		/// <summary>
		/// Record length taken from RecordLength.MaxLength; ToString pads its result up to this,
		/// and it stays 0 if the class has no such attribute.
		/// </summary>
		private int _len;
		public void Parse(string input)
		{
			// Null or empty input leaves every property unchanged and skips the length check.
			if (input != null && input != string.Empty)
			{
				// is valid?
				foreach (Attribute a in this.GetType().GetCustomAttributes(true))
				{
					RecordLengthAttribute rla = a as RecordLengthAttribute;
					if (rla != null)
					{
						// Both bounds are inclusive: with min 5 and max 10, inputs of 5 through 10
						// characters pass.
						if (input.Length >= rla.MinLength && input.Length <= rla.MaxLength)
							_len = rla.MaxLength;
						else
							throw new ArgumentException(
								string.Format("string [{0}] is not equal to min [{1}] and max [{2}] length",
								input.Length, rla.MinLength, rla.MaxLength)
								);
					}
				}

				// for each property in type
				PropertyInfo[] p = this.GetType().GetProperties();
				foreach (PropertyInfo pi in p)
				{
					// check whether the 'StringLayout' attribute is set on the propery,
					// if set then get the value from the attribute and set the value to the instace property.
					foreach (Attribute a in pi.GetCustomAttributes(true))
					{
						StringLayoutAttribute sla = a as StringLayoutAttribute;
						if (sla != null)
						{
							string input_value = string.Empty;
							// A field that starts past the end of the input gets an empty string,
							// and one that runs past it is cut short: start 2 and end 5 on "ABCD"
							// take min(4, 2) = 2 characters, "CD".
							if (sla.StartPosition <= (input.Length - 1))
								input_value = input.Substring(sla.StartPosition, Math.Min(sla.EndPosition - sla.StartPosition + 1, input.Length - sla.StartPosition));
							switch (this._trimInput)
							{
								case TrimInputMode.Trim: input_value = input_value.Trim(); break;
								case TrimInputMode.TrimStart: input_value = input_value.TrimStart(); break;
								case TrimInputMode.TrimEnd: input_value = input_value.TrimEnd(); break;
							}
							// The value is always a string, so each StringLayout property must
							// accept a string.
							pi.SetValue(this, input_value, null);
							break;
						}
					}
					// check whether the 'StringMask' attribute is set on the propery,
					// if set then replace old string by new string and set the replacement value to the instace property.
					foreach (Attribute a in pi.GetCustomAttributes(true))
					{
						StringMaskAttribute sma = a as StringMaskAttribute;
						if (sma != null)
						{
							// This runs after the layout step, so the mask works on the freshly
							// parsed value, or on the existing value when the property has no
							// layout attribute.
							string input_value = (string)pi.GetValue(this, null);
							if (input_value != null)
							{
								input_value = input_value.Replace(sma.OldString, sma.NewString);
								pi.SetValue(this, input_value, null);
							}
							break;
						}
					}
				}
			}
		}

		public override string ToString()
		{
			string res = string.Empty;
			try
			{
				foreach (Attribute a in this.GetType().GetCustomAttributes(true))
				{
					RecordLengthAttribute rla = a as RecordLengthAttribute;
					if (rla != null)
						_len = rla.MaxLength;
				}

				// for each property in type
				PropertyInfo[] p = this.GetType().GetProperties();
				foreach (PropertyInfo pi in p)
				{
					// check whether the 'StringLayout' attribute is set on the propery,
					// if set then write the property value into the result at the attribute's position.
					foreach (Attribute a in pi.GetCustomAttributes(false))
					{
						StringLayoutAttribute sla = a as StringLayoutAttribute;
						if (sla != null)
						{
							string value = (string)pi.GetValue(this, null);
							if (value == null)
							{
								// A null value becomes End minus Start '@' characters, one fewer
								// than the field width; the padding step below fills the last
								// position.
								value += "".PadLeft((sla.EndPosition - sla.StartPosition), '@');
							}
							if (sla.StartPosition > 0)
							{
								if (res.Length < sla.StartPosition)
								{
									res = res.PadRight(sla.StartPosition, _paddingChar);
								}
							}
							string part1 = string.Empty;
							string part2 = string.Empty;
							if (sla.StartPosition > 0)
								part1 = res.Substring(0, sla.StartPosition);
							// Keeps any text already written beyond this field's end, so fields
							// placed earlier further right are preserved.
							if (res.Length > (sla.EndPosition + 1))
								part2 = res.Substring(sla.EndPosition + 1);
							if (value.Length < (sla.EndPosition - sla.StartPosition + 1))
								value = value.PadRight(sla.EndPosition - sla.StartPosition + 1, _paddingChar);
							// Example with a space as PaddingChar: Start 3, End 5, res "AB", value
							// "X". res pads to "AB ", part1 is "AB ", part2 is empty and value
							// pads to "X  ", giving "AB X  ".
							res = part1 + value + part2;
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception ends the loop, but the text built so far is still returned and
				// padded.
				System.Console.WriteLine("Error: {0}, {1}", this.GetType(), e.Message);
			}
			// Pads with spaces, not PaddingChar: with _len 10 and a 6-character result, four
			// spaces are added.
			return res + "".PadRight(_len>res.Length ? _len - res.Length:0,' ');
		}
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	public sealed class StringLayoutAttribute : Attribute
	{
		private int _startPosition = 0;
		private int _endPosition = 0;

		/// <summary>
		/// The offset is subtracted from both positions, so (1, 1, 10) stores Start 0 and End 9, a
		/// 10-character field. The check runs on the positions before the offset is removed.
		/// </summary>
		public StringLayoutAttribute(int offset, int startPosition, int endPosition)
		{
			if (startPosition >= 0 && endPosition >= startPosition)
			{
				_startPosition = startPosition - offset;
				_endPosition = endPosition - offset;
			}
			else
				throw new ArgumentException("StartPosition must be > 0 and EndPosition must be greater than or equal to StartPosition");
		}

		public int StartPosition
		{
			set { _startPosition = value; }
			get { return _startPosition; }
		}

		public int EndPosition
		{
			set { _endPosition = value; }
			get { return _endPosition; }
		}
	}

	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	public sealed class StringMaskAttribute : Attribute
	{
		private string _oldString;
		private string _newString;

		public StringMaskAttribute(string _old, string _new)
		{
			if (_old != null && _new != null)
			{
				_oldString = _old;
				_newString = _new;
			}
			else
				throw new ArgumentException("Old string must be !=null and new string must be != null");
		}

		public string OldString
		{
			set { _oldString = value; }
			get { return _oldString; }
		}

		public string NewString
		{
			set { _newString = value; }
			get { return _newString; }
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class RecordLengthAttribute : Attribute
	{
		private int _min;
		private int _max;

		public RecordLengthAttribute(int min, int max)
		{
			// Both values are inclusive lengths checked by Parse; max also sets the length that
			// ToString pads its output to.
			if (min > 0 && max >= min)
			{
				_min = min;
				_max = max;
			}
			else
				throw new ArgumentException("Min must be > 0 and max must be greater than or equal to min");
		}

		public int MinLength
		{
			set { _min = value; }
			get { return _min; }
		}

		public int MaxLength
		{
			set { _max = value; }
			get { return _max; }
		}
	}
}
