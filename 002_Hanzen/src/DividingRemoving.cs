/*
 * Rewrites one field of a separated line. editing splits the line through the base class's
 * smashed_to_pieces, then passes replace_hankaku_with_zenkaku_except_dakuten to
 * vector_to_array_editing as the edit for field_number. That method encodes the field in Code Page
 * 932, rewrites it byte by byte with the SparseKana given to the constructor, and decodes it back.
 */
using System;
using System.Text;

namespace Hanzen
{
	/// <summary>
	/// Converts half-width katakana to full-width Code Page 932 pairs but drops the voiced and
	/// semi-voiced sound marks, so the character before one is left unvoiced: ｶﾞ gives カ.
	/// </summary>
	class DividingRemoving : Dividing
	{
		private SparseKana kana;

		private const int ASCII_SIZE              =   1;
		private const int EDIT_FUNCTION_FACTOR    =   2;
		private const int HA_HI_HU_HE_HO          =  15;
		private const int KANA_DAKUTEN            = 0xde;
		private const int KANA_HANDAKUTEN         = 0xdf;
		private const int KANA_KUTEN              = 0xa1;
		private const int KATAKANA_SIZE           =   1;
		private const int ZENKAKU_SIZE            =   2;

		private bool seion(int beginning, byte first_byte, byte second_byte)
		{
			bool positive = false;
			int[] KATAKANA_SEION = new int[]{ 0x834a, 0x834c, 0x834e, 0x8350, 0x8352, 0x8354, 0x8356, 0x8358, 0x835a, 0x835c, 0x835e, 0x8360, 0x8363, 0x8365, 0x8367, 0x836e, 0x8371, 0x8374, 0x8377, 0x837a };

			byte[] use_code   = new byte[2];
			use_code[ 0 ]     = first_byte;
			use_code[ 1 ]     = second_byte;
			int large       = inverted( use_code );

			for(int n = beginning;n < KATAKANA_SEION.Length; n++) {
				if( KATAKANA_SEION[ n ] == large ) {
					positive = true;
					break;
				}
			}

			return positive;
		}

		private int inverted(byte[] c)
		{
			int working       = c[ 0 ];
			working         <<= 8;
			working          += c[ 1 ];
			return working;
		}

		public DividingRemoving(FieldsList fields_list, char s, byte c, bool e, SparseKana k) : base( fields_list, s, c, e )
		{
			kana    = k;
		}

		public DividingRemoving(FieldsList fields_list, int c, char s, bool e, SparseKana k) : base( fields_list, c, s, e )
		{
			kana    = k;
		}

		public override int editing(string p, int field_number)
		{
			smashed_to_pieces( p );
			vector_to_array_editing( new EditFunction( replace_hankaku_with_zenkaku_except_dakuten ), field_number );
			return field_count;
		}

		private string replace_hankaku_with_zenkaku_except_dakuten(string field)
		{
			bool lead_byte_held = false;
			byte previous  = (byte)'@';
			int high;
			int point = 0;

			try {
				Encoding s = Encoding.GetEncoding( 932 );
				byte[] c   = s.GetBytes( field );
				int size   = s.GetByteCount( field );
				// Each input byte turns into at most two output bytes, so twice the byte count
				// always fits; bytes past point stay zero.
				byte[] temp  = new byte[ size * EDIT_FUNCTION_FACTOR ];
				for( int j = 0; j < size; j++ ) {
					high     = c[ j ];
					// A held lead byte is written together with this trail byte, unchanged, so
					// double-byte characters pass through whole.
					if( lead_byte_held ) {
						temp[ point     ] = previous;
						temp[ point + 1 ] = c[ j ];
						point += EDIT_FUNCTION_FACTOR;
						lead_byte_held    = false;

					} else if( high >= 0x81 && high <= 0xfc ) {
						// Half-width katakana from 0xA1 up to, but not including, the voiced mark
						// become two full-width bytes from the kana table; in ｶﾞ this branch
						// handles the ｶ.
						if( high >= KANA_KUTEN && high < KANA_DAKUTEN ) {
							temp[ point     ] = kana.working( high, 0 );
							temp[ point + 1 ] = kana.working( high, 1 );
							point += EDIT_FUNCTION_FACTOR;
						} else if( high != KANA_DAKUTEN && high != KANA_HANDAKUTEN ) {
							previous = c[ j ];
							lead_byte_held = true;
						}

					} else {
						temp[ point ] = c[ j ];
						point++;
					}
				}
				field   = s.GetString( temp );
				// The zero tail of temp decodes to NUL characters, so the text is cut at the first
				// one.
				point = field.IndexOf( '\0' );
				if( point >= 0 ) {
					field = field.Substring( 0, point );
				}
			} catch( ArgumentException e ) {
				Error.handler( e.ToString() );
			} catch( Exception e ) {
				Error.handler( e.ToString() );
			}

			return field;
		}
	}
}
