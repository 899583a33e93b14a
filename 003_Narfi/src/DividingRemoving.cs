/*
 * Splits a line like its base and, in the field chosen by number, drops each one-byte control
 * character by giving editing_bytes a function that returns -1 for them.
 */
namespace Narfi
{
	/// <summary>
	/// Removes the control characters (00h-1Fh, 7Fh) from one field.
	/// </summary>
	class DividingRemoving : Dividing
	{
		public DividingRemoving (FieldsList f, char s, byte c, bool r) : base (f, s, c, r)
		{
		}
		public DividingRemoving (FieldsList f, int c, char s, bool r) : base (f, c, s, r)
		{
		}
		public override int editing (string line, int field_number)
		{
			smashed_to_pieces (line);
			vector_to_array_editing (new EditFunction (removing_control_characters), field_number);
			return field_count;
		}
		string removing_control_characters (string field)
		{
			// Lead bytes and the bytes after them never reach this function, so such a following
			// byte stays even when it is 7Fh.
			return editing_bytes (field, b => (b <= 0x1f || b == 0x7f) ? -1 : b);
		}
	}
}
