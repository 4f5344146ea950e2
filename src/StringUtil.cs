/*
 * Tagged values for formatting: Any holds a string, int or float and prints whichever setter ran
 * last, while AnyJPN prints numbers with full-width characters.
 */
using UnityEngine;

public class StringUtil {
	public class Any {
		public enum Type {
			STRING,
			INT,
			FLOAT,
		};

		protected Type type_;
		protected string str_;
		protected int int_;
		protected float float_;

		public Any() {
			type_ = Type.STRING;
			int_ = 0;
			float_ = 0;
			str_ = string.Empty;
		}

		/// <summary>
		/// Each setter switches the tag and overwrites only its own field; the getters ignore the
		/// tag.
		/// </summary>
		public void set(int v) { type_=Type.INT; int_=v;}
		public void set(float v) { type_=Type.FLOAT; float_=v;}
		public void set(string str) { type_=Type.STRING; str_=str;}

		public Type type { get { return type_; } }

		public string getStr(){ return str_;}
		public int getInt() { return int_;}
		public float getFloat() { return float_;}

		public override string ToString()
		{
			switch(type_)
			{
			case Type.STRING:
				return str_;
			case Type.INT:
				return int_.ToString();
			case Type.FLOAT:
			default:
				return float_.ToString();
			}
		}
	};

	public class AnyJPN : Any
	{
		public AnyJPN() {}
		public override string ToString()
		{
			switch(type_)
			{
			case Type.STRING:
				return str_;
			case Type.INT:
				return convertToCapital(int_.ToString());
			case Type.FLOAT:
			default:
				return convertToCapital(float_.ToString());
			}
		}

		/// <summary>
		/// Moves each ASCII digit by its offset from '0' into the Unicode full-width digits
		/// starting at U+FF10 and swaps '.' for the full-width period, so 12.5 becomes １２．５; other
		/// characters such as '-' are kept.
		/// </summary>
		private string convertToCapital(string str)
		{
			char[] _t = str.ToCharArray();
			for( int i=0; i<str.Length; ++i ) {
				if( char.IsDigit(_t[i]) ) {
					_t[i] = System.Convert.ToChar(_t[i] - '0' + 0xFF10);
				}
				else if( _t[i] == '.' ) {
					_t[i] = '．';
				}
			}
			return new string(_t);
		}
	};

	/// 変数
	private Any[] args_;
}
