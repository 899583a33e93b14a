namespace Narfi
{
	/// <summary>
	/// Removes from one field every one-byte character whose byte is the low byte of fall or rise:
	/// the half-width sound marks DEh and DFh, or such as 'H' and 'I'.
	/// </summary>
	class DividingExceptDakuten : Dividing
	{
		char fall, rise;

		public DividingExceptDakuten (FieldsList f, char s, byte c, bool r, char d, char h) : base (f, s, c, r)
		{
			fall = d;
			rise = h;
		}
		public DividingExceptDakuten (FieldsList f, int c, char s, bool r, char d, char h) : base (f, c, s, r)
		{
			fall = d;
			rise = h;
		}
		public override int editing (string line, int field_number)
		{
			smashed_to_pieces (line);
			vector_to_array_editing (new EditFunction (removing_sound_marks), field_number);
			return field_count;
		}
		string removing_sound_marks (string field)
		{
			return editing_bytes (field, b => (b == (0xff & fall) || b == (0xff & rise)) ? -1 : b);
		}
	}
}
