namespace Narfi
{
	/// <summary>
	/// Replaces every half-width katakana (A1h-DFh) of one field with the byte ascii.
	/// </summary>
	class DividingEditing : Dividing
	{
		char ascii;

		public DividingEditing (FieldsList f, char s, byte c, bool r, char a) : base (f, s, c, r)
		{
			ascii = a;
		}
		public DividingEditing (FieldsList f, int c, char s, bool r, char a) : base (f, c, s, r)
		{
			ascii = a;
		}
		public override int editing (string line, int field_number)
		{
			smashed_to_pieces (line);
			vector_to_array_editing (new EditFunction (replacing_katakana), field_number);
			return field_count;
		}
		string replacing_katakana (string field)
		{
			return editing_bytes (field, b => (b >= 0xa1 && b <= 0xdf) ? (byte)ascii : b);
		}
	}
}
