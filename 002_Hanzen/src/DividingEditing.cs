using System;
using System.Text;

namespace Hanzen
{
	/// <summary>
	/// Converts half-width katakana to full-width Code Page 932 pairs, combining a voiced or
	/// semi-voiced sound mark with the character before it: ｶﾞ gives ガ, ﾊﾟ gives パ.
	/// </summary>
	class DividingEditing : Dividing
	{
		private SparseKana kana;

		private const int EDIT_FUNCTION_FACTOR    =   2;
		private const int HA_HI_HU_HE_HO          =  15;
		private const int KANA_DAKUTEN            = 0xde;
		private const int KANA_HANDAKUTEN         = 0xdf;
		private const int KANA_KUTEN              = 0xa1;

		/// <summary>
		/// Tells whether the two bytes, as one big-endian code, are in the seion list from position
		/// beginning: カ to ト and ハ to ホ, or ハ to ホ only.
		/// </summary>
		private bool seion(int beginning, byte first_byte, byte second_byte)
		{
			int[] KATAKANA_SEION = new int[]{ 0x834a, 0x834c, 0x834e, 0x8350, 0x8352, 0x8354, 0x8356, 0x8358, 0x835a, 0x835c, 0x835e, 0x8360, 0x8363, 0x8365, 0x8367, 0x836e, 0x8371, 0x8374, 0x8377, 0x837a };
			return Array.IndexOf( KATAKANA_SEION, first_byte << 8 | second_byte, beginning ) >= 0;
		}

		public DividingEditing(FieldsList fields_list, char s, byte c, bool e, SparseKana k) : base( fields_list, s, c, e )
		{
			kana    = k;
		}

		public DividingEditing(FieldsList fields_list, int c, char s, bool e, SparseKana k) : base( fields_list, c, s, e )
		{
			kana    = k;
		}

		public override int editing(string p, int field_number)
		{
			smashed_to_pieces( p );
			vector_to_array_editing( new EditFunction( replace_hankaku_with_zenkaku ), field_number );
			return field_count;
		}

		private string replace_hankaku_with_zenkaku(string field)
		{
			bool combinable = false;
			int high;
			int point = 0;

			try {
				Encoding s = Encoding.GetEncoding( 932 );
				byte[] c   = s.GetBytes( field );
				int size   = c.Length;
				byte[] temp  = new byte[ size * EDIT_FUNCTION_FACTOR ];
				for( int j = 0; j < size; j++ ) {
					high     = c[ j ];
					// A mark right after a converted kana of the seion list voices it: code + 1
					// for ﾞ, code + 2 for ﾟ after ハ to ホ.
					if( combinable && high == KANA_DAKUTEN && seion( 0, temp[ point - 2 ], temp[ point - 1 ] ) ) {
						temp[ point - 1 ] += 1;
						combinable = false;
					} else if( combinable && high == KANA_HANDAKUTEN && seion( HA_HI_HU_HE_HO, temp[ point - 2 ], temp[ point - 1 ] ) ) {
						temp[ point - 1 ] += 2;
						combinable = false;
					} else if( high >= KANA_KUTEN && high <= KANA_HANDAKUTEN ) {
						temp[ point     ] = kana.working( high, 0 );
						temp[ point + 1 ] = kana.working( high, 1 );
						point += EDIT_FUNCTION_FACTOR;
						combinable = true;
					} else if( ( ( high >= 0x81 && high <= 0x9f ) || ( high >= 0xe0 && high <= 0xfc ) ) && j + 1 < size ) {
						// A lead byte and the byte after it are copied as one two-byte character.
						temp[ point     ] = c[ j ];
						temp[ point + 1 ] = c[ ++j ];
						point += EDIT_FUNCTION_FACTOR;
						combinable = false;
					} else {
						temp[ point ] = c[ j ];
						point++;
						combinable = false;
					}
				}
				field   = s.GetString( temp, 0, point );
			} catch( ArgumentException e ) {
				Error.handler( e.ToString() );
			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}

			return field;
		}
	}
}
