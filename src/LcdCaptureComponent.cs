/*
 * Converts display character codes from an LCD matrix into Unicode text. The constructor fills a
 * 16 by 16 string table once, indexed by the high and low four bits of a code. SPCharToUnicode
 * reads that table for codes 0 to 255 and returns an empty string for any other value. The two
 * CaptureLcdText overloads take 1-based display rows. One reads through GetText on an
 * IpptCtrl.Display.LcdMatrix; the other reads the mMatrixGrid array of an ipptext.LcdMatrix
 * directly. Both pass each code through SPCharToUnicode into one string; the first turns
 * exceptions into text in its result, while the second lets them propagate and ends each row with
 * a newline.
 */
using System;

	/// <summary>
	/// Instances hold only the lookup table, which nothing changes after construction, so one
	/// instance can serve any number of captures with either overload.
	/// </summary>
	public class LcdCaptureComponent
	{
		/// <summary>
		/// The row index is a code's high four bits and the column index its low four bits, so code
		/// 0x41 (65) gives row 65 &gt;&gt; 4 = 4 and column 65 &amp; 0xF = 1, and is read from
		/// [4,1].
		/// </summary>
		private string[,] SPChar_MappedUnicode = null;	//SP 특수문자 배열 중에서 unicode에 표현되는 문자를 mapping하는 배열

		/// <summary>
		/// Assigns every one of the 256 cells, rows 0 to 15 each with columns 0 to 15, so a lookup
		/// for any code from 0 to 255 returns a non-null string and callers need no null check.
		/// </summary>
		public LcdCaptureComponent()
		{
			
			//SP 특수문자 배열 중에서 unicode에 표현되는 문자를 mapping하는 배열 구성
			this.SPChar_MappedUnicode= new string[16,16];
					
			// Rows 0 and 1, codes 0x00 to 0x1F, all map to a single space, so those codes still
			// take up one character in the captured text.
			this.SPChar_MappedUnicode[0,0]=@" ";
			this.SPChar_MappedUnicode[0,1]=@" ";
			this.SPChar_MappedUnicode[0,2]=@" ";
			this.SPChar_MappedUnicode[0,3]=@" ";
			this.SPChar_MappedUnicode[0,4]=@" ";
			this.SPChar_MappedUnicode[0,5]=@" ";
			this.SPChar_MappedUnicode[0,6]=@" ";
			this.SPChar_MappedUnicode[0,7]=@" ";
			this.SPChar_MappedUnicode[0,8]=@" ";
			this.SPChar_MappedUnicode[0,9]=@" ";
			this.SPChar_MappedUnicode[0,10]=@" ";
			this.SPChar_MappedUnicode[0,11]=@" ";
			this.SPChar_MappedUnicode[0,12]=@" ";
			this.SPChar_MappedUnicode[0,13]=@" ";
			this.SPChar_MappedUnicode[0,14]=@" ";
			this.SPChar_MappedUnicode[0,15]=@" ";
			this.SPChar_MappedUnicode[1,0]=@" ";
			this.SPChar_MappedUnicode[1,1]=@" ";
			this.SPChar_MappedUnicode[1,2]=@" ";
			this.SPChar_MappedUnicode[1,3]=@" ";
			this.SPChar_MappedUnicode[1,4]=@" ";
			this.SPChar_MappedUnicode[1,5]=@" ";
			this.SPChar_MappedUnicode[1,6]=@" ";
			this.SPChar_MappedUnicode[1,7]=@" ";
			this.SPChar_MappedUnicode[1,8]=@" ";
			this.SPChar_MappedUnicode[1,9]=@" ";
			this.SPChar_MappedUnicode[1,10]=@" ";
			this.SPChar_MappedUnicode[1,11]=@" ";
			this.SPChar_MappedUnicode[1,12]=@" ";
			this.SPChar_MappedUnicode[1,13]=@" ";
			this.SPChar_MappedUnicode[1,14]=@" ";
			this.SPChar_MappedUnicode[1,15]=@" ";
			
			// From here through [7,13] most cells hold the ASCII character whose code equals the
			// index: [2,1] is code 0x21 and yields "!", and [3,0] is 0x30 and yields "0".
			this.SPChar_MappedUnicode[2,0]=" ";
			this.SPChar_MappedUnicode[2,1]=@"!";
			this.SPChar_MappedUnicode[2,2]=@"""";
			this.SPChar_MappedUnicode[2,3]=@"#";
			this.SPChar_MappedUnicode[2,4]=@"$";
			this.SPChar_MappedUnicode[2,5]=@"%";
			this.SPChar_MappedUnicode[2,6]=@"&";
			this.SPChar_MappedUnicode[2,7]=@"'";
			this.SPChar_MappedUnicode[2,8]=@"(";
			this.SPChar_MappedUnicode[2,9]=@")";
			this.SPChar_MappedUnicode[2,10]=@"*";
			this.SPChar_MappedUnicode[2,11]=@"+";
			this.SPChar_MappedUnicode[2,12]=@",";
			this.SPChar_MappedUnicode[2,13]=@"-";
			this.SPChar_MappedUnicode[2,14]=@".";
			this.SPChar_MappedUnicode[2,15]=@"/";
			this.SPChar_MappedUnicode[3,0]=@"0";
			this.SPChar_MappedUnicode[3,1]=@"1";
			this.SPChar_MappedUnicode[3,2]=@"2";
			this.SPChar_MappedUnicode[3,3]=@"3";
			this.SPChar_MappedUnicode[3,4]=@"4";
			this.SPChar_MappedUnicode[3,5]=@"5";
			this.SPChar_MappedUnicode[3,6]=@"6";
			this.SPChar_MappedUnicode[3,7]=@"7";
			this.SPChar_MappedUnicode[3,8]=@"8";
			this.SPChar_MappedUnicode[3,9]=@"9";
			this.SPChar_MappedUnicode[3,10]=@":";
			this.SPChar_MappedUnicode[3,11]=@";";
			this.SPChar_MappedUnicode[3,12]=@"<";
			this.SPChar_MappedUnicode[3,13]=@"=";
			this.SPChar_MappedUnicode[3,14]=@">";
			this.SPChar_MappedUnicode[3,15]=@"?";
			this.SPChar_MappedUnicode[4,0]=@"@";
			this.SPChar_MappedUnicode[4,1]=@"A";
			this.SPChar_MappedUnicode[4,2]=@"B";
			this.SPChar_MappedUnicode[4,3]=@"C";
			this.SPChar_MappedUnicode[4,4]=@"D";
			this.SPChar_MappedUnicode[4,5]=@"E";
			this.SPChar_MappedUnicode[4,6]=@"F";
			this.SPChar_MappedUnicode[4,7]=@"G";
			this.SPChar_MappedUnicode[4,8]=@"H";
			this.SPChar_MappedUnicode[4,9]=@"I";
			this.SPChar_MappedUnicode[4,10]=@"J";
			this.SPChar_MappedUnicode[4,11]=@"K";
			this.SPChar_MappedUnicode[4,12]=@"L";
			this.SPChar_MappedUnicode[4,13]=@"M";
			this.SPChar_MappedUnicode[4,14]=@"N";
			this.SPChar_MappedUnicode[4,15]=@"O";
			this.SPChar_MappedUnicode[5,0]=@"P";
			this.SPChar_MappedUnicode[5,1]=@"Q";
			this.SPChar_MappedUnicode[5,2]=@"R";
			this.SPChar_MappedUnicode[5,3]=@"S";
			this.SPChar_MappedUnicode[5,4]=@"T";
			this.SPChar_MappedUnicode[5,5]=@"U";
			this.SPChar_MappedUnicode[5,6]=@"V";
			this.SPChar_MappedUnicode[5,7]=@"W";
			this.SPChar_MappedUnicode[5,8]=@"X";
			this.SPChar_MappedUnicode[5,9]=@"Y";
			this.SPChar_MappedUnicode[5,10]=@"Z";
			this.SPChar_MappedUnicode[5,11]=@"[";
			// Codes 0x5C, 0x5E and 0x60 ([5,12], [5,14] and [6,0]) yield accented letters rather
			// than the ASCII characters with those codes, so this table, not ASCII, decides the
			// output for them.
			this.SPChar_MappedUnicode[5,12]=@"á" ;
			this.SPChar_MappedUnicode[5,13]=@"]";
			this.SPChar_MappedUnicode[5,14]=@"í" ;
			this.SPChar_MappedUnicode[5,15]=@"_";
			this.SPChar_MappedUnicode[6,0]=@"é" ;
			this.SPChar_MappedUnicode[6,1]=@"a";
			this.SPChar_MappedUnicode[6,2]=@"b";
			this.SPChar_MappedUnicode[6,3]=@"c";
			this.SPChar_MappedUnicode[6,4]=@"d";
			this.SPChar_MappedUnicode[6,5]=@"e";
			this.SPChar_MappedUnicode[6,6]=@"f";
			this.SPChar_MappedUnicode[6,7]=@"g";
			this.SPChar_MappedUnicode[6,8]=@"h";
			this.SPChar_MappedUnicode[6,9]=@"i";
			this.SPChar_MappedUnicode[6,10]=@"j";
			this.SPChar_MappedUnicode[6,11]=@"k";
			this.SPChar_MappedUnicode[6,12]=@"l";
			this.SPChar_MappedUnicode[6,13]=@"m";
			this.SPChar_MappedUnicode[6,14]=@"n";
			this.SPChar_MappedUnicode[6,15]=@"o";
			this.SPChar_MappedUnicode[7,0]=@"p";
			this.SPChar_MappedUnicode[7,1]=@"q";
			this.SPChar_MappedUnicode[7,2]=@"r";
			this.SPChar_MappedUnicode[7,3]=@"s";
			this.SPChar_MappedUnicode[7,4]=@"t";
			this.SPChar_MappedUnicode[7,5]=@"u";
			this.SPChar_MappedUnicode[7,6]=@"v";
			this.SPChar_MappedUnicode[7,7]=@"w";
			this.SPChar_MappedUnicode[7,8]=@"x";
			this.SPChar_MappedUnicode[7,9]=@"y";
			this.SPChar_MappedUnicode[7,10]=@"z";
			this.SPChar_MappedUnicode[7,11]=@"{";
			this.SPChar_MappedUnicode[7,12]=@"|";
			this.SPChar_MappedUnicode[7,13]=@"}";
			// Codes 0x7E and 0x7F yield arrow characters; from row 8 on, the cells mostly hold
			// accented Latin, Greek and Cyrillic letters and a few symbols.
			this.SPChar_MappedUnicode[7,14]=@"→" ;
			this.SPChar_MappedUnicode[7,15]=@"←" ;
			// Some strings sit at more than one index, such as "Ö" at [8,0] and [14,15], "Å" at
			// [13,0] and [15,6] and "Ĺ" at [11,1] and [11,2], so a captured string cannot always
			// be turned back into a single code.
			this.SPChar_MappedUnicode[8,0]=@"Ö" ;
			this.SPChar_MappedUnicode[8,1]=@"Ó" ;
			this.SPChar_MappedUnicode[8,2]=@"Ò" ;
			this.SPChar_MappedUnicode[8,3]=@"Ô" ;
			this.SPChar_MappedUnicode[8,4]=@"Õ" ;
			this.SPChar_MappedUnicode[8,5]=@"Œ" ;
			this.SPChar_MappedUnicode[8,6]=@"Ü" ;
			this.SPChar_MappedUnicode[8,7]=@"Ú" ;
			this.SPChar_MappedUnicode[8,8]=@"Ù" ;
			this.SPChar_MappedUnicode[8,9]=@"Û" ;
			this.SPChar_MappedUnicode[8,10]=@"Ø" ;
			this.SPChar_MappedUnicode[8,11]=@"Г";
			this.SPChar_MappedUnicode[8,12]=@"Λ";
			this.SPChar_MappedUnicode[8,13]=@"Π";
			this.SPChar_MappedUnicode[8,14]=@"Ф";
			this.SPChar_MappedUnicode[8,15]=@"Ψ";
			this.SPChar_MappedUnicode[9,0]=@"⌂" ;
			this.SPChar_MappedUnicode[9,1]=@"Θ";
			this.SPChar_MappedUnicode[9,2]=@"Ξ";
			this.SPChar_MappedUnicode[9,3]=@"Σ";
			this.SPChar_MappedUnicode[9,4]=@"Ω";
			this.SPChar_MappedUnicode[9,5]=@"Ŏ";
			this.SPChar_MappedUnicode[9,6]=@"Б";
			this.SPChar_MappedUnicode[9,7]=@"Д";
			this.SPChar_MappedUnicode[9,8]=@"Ж";
			this.SPChar_MappedUnicode[9,9]=@"З";
			this.SPChar_MappedUnicode[9,10]=@"И";
			this.SPChar_MappedUnicode[9,11]=@"Й";
			this.SPChar_MappedUnicode[9,12]=@"Л";
			this.SPChar_MappedUnicode[9,13]=@"П";
			this.SPChar_MappedUnicode[9,14]=@"у";
			this.SPChar_MappedUnicode[9,15]=@"Ц";
			this.SPChar_MappedUnicode[10,0]=@"Ч";
			this.SPChar_MappedUnicode[10,1]=@"ď";
			this.SPChar_MappedUnicode[10,2]=@"ň";
			this.SPChar_MappedUnicode[10,3]=@"ť";
			this.SPChar_MappedUnicode[10,4]=@"ř";
			this.SPChar_MappedUnicode[10,5]=@"ű";
			this.SPChar_MappedUnicode[10,6]=@"Ъ";
			this.SPChar_MappedUnicode[10,7]=@"Ы";
			this.SPChar_MappedUnicode[10,8]=@"Ь";
			this.SPChar_MappedUnicode[10,9]=@"Э";
			this.SPChar_MappedUnicode[10,10]=@"Ю";
			this.SPChar_MappedUnicode[10,11]=@"Я";
			this.SPChar_MappedUnicode[10,12]=@"Ł";
			this.SPChar_MappedUnicode[10,13]=@"Ą";
			this.SPChar_MappedUnicode[10,14]=@"Ć";
			this.SPChar_MappedUnicode[10,15]=@"Ę";
			this.SPChar_MappedUnicode[11,0]=@"Ŕ" ;
			this.SPChar_MappedUnicode[11,1]=@"Ĺ" ;
			this.SPChar_MappedUnicode[11,2]=@"Ĺ" ;
			this.SPChar_MappedUnicode[11,3]=@"Ă" ;
			this.SPChar_MappedUnicode[11,4]=@"Ţ" ;
			this.SPChar_MappedUnicode[11,5]=@"Đ" ;
			this.SPChar_MappedUnicode[11,6]=@"Į" ;
			this.SPChar_MappedUnicode[11,7]=@"Ė" ;
			this.SPChar_MappedUnicode[11,8]=@"Ų" ;
			this.SPChar_MappedUnicode[11,9]=@"Ū" ;
			this.SPChar_MappedUnicode[11,10]=@"C" ;
			this.SPChar_MappedUnicode[11,11]=@"H" ;
			this.SPChar_MappedUnicode[11,12]=@"Z" ;
			this.SPChar_MappedUnicode[11,13]=@"ï" ;
			this.SPChar_MappedUnicode[11,14]=@"Є" ;
			this.SPChar_MappedUnicode[11,15]=@"Ґ" ;
			this.SPChar_MappedUnicode[12,0]=@"Ā" ;
			this.SPChar_MappedUnicode[12,1]=@"Ē" ;
			this.SPChar_MappedUnicode[12,2]=@"Ģ" ;
			this.SPChar_MappedUnicode[12,3]=@"Ī" ;
			this.SPChar_MappedUnicode[12,4]=@"Ķ" ;
			this.SPChar_MappedUnicode[12,5]=@"Ļ" ;
			this.SPChar_MappedUnicode[12,6]=@"Ņ" ;
			this.SPChar_MappedUnicode[12,7]=@"å";
			// Codes 0xC8 to 0xCB yield pointing triangles, and 0xCC and 0xCD both yield a space.
			this.SPChar_MappedUnicode[12,8]=@"►" ;
			this.SPChar_MappedUnicode[12,9]=@"◄" ;
			this.SPChar_MappedUnicode[12,10]=@"▲";
			this.SPChar_MappedUnicode[12,11]=@"▼";
			this.SPChar_MappedUnicode[12,12]=" " ;		
			this.SPChar_MappedUnicode[12,13]=@" ";
			this.SPChar_MappedUnicode[12,14]=@"Ў";
			this.SPChar_MappedUnicode[12,15]=@"€";
			this.SPChar_MappedUnicode[13,0]=@"Å" ;
			this.SPChar_MappedUnicode[13,1]=@"Ä" ;
			this.SPChar_MappedUnicode[13,2]=@"Á" ;
			this.SPChar_MappedUnicode[13,3]=@"À" ;
			this.SPChar_MappedUnicode[13,4]=@"Â" ;
			this.SPChar_MappedUnicode[13,5]=@"Ã" ;
			this.SPChar_MappedUnicode[13,6]=@"Æ" ;
			this.SPChar_MappedUnicode[13,7]=@"Ç" ;
			this.SPChar_MappedUnicode[13,8]=@"Ë" ;
			this.SPChar_MappedUnicode[13,9]=@"É" ;
			this.SPChar_MappedUnicode[13,10]=@"È" ;
			this.SPChar_MappedUnicode[13,11]=@"Ê" ;
			this.SPChar_MappedUnicode[13,12]=@"Ï" ;
			this.SPChar_MappedUnicode[13,13]=@"Í" ;
			this.SPChar_MappedUnicode[13,14]=@"Ì" ;
			this.SPChar_MappedUnicode[13,15]=@"Î" ;
			this.SPChar_MappedUnicode[14,0]=@"α" ;
			this.SPChar_MappedUnicode[14,1]=@"ä" ;
			this.SPChar_MappedUnicode[14,2]=@"β" ;
			this.SPChar_MappedUnicode[14,3]=@"Ń" ;
			this.SPChar_MappedUnicode[14,4]=@"Ś" ;
			this.SPChar_MappedUnicode[14,5]=@"Ż" ;
			this.SPChar_MappedUnicode[14,6]=@"Ш" ;
			this.SPChar_MappedUnicode[14,7]=@"Щ" ;
			this.SPChar_MappedUnicode[14,8]=@"Ź" ;
			this.SPChar_MappedUnicode[14,9]=@"Č" ;
			this.SPChar_MappedUnicode[14,10]=@"Ď" ;
			this.SPChar_MappedUnicode[14,11]=@"ě" ;
			this.SPChar_MappedUnicode[14,12]=@"¢" ;
			this.SPChar_MappedUnicode[14,13]=@"£" ;
			this.SPChar_MappedUnicode[14,14]=@"Ň" ;
			this.SPChar_MappedUnicode[14,15]=@"Ö" ;
			this.SPChar_MappedUnicode[15,0]=@"Ř" ;
			this.SPChar_MappedUnicode[15,1]=@"Š" ;
			this.SPChar_MappedUnicode[15,2]=@"Ť" ;
			this.SPChar_MappedUnicode[15,3]=@"ů" ;
			this.SPChar_MappedUnicode[15,4]=@"ý" ;
			this.SPChar_MappedUnicode[15,5]=@"ü" ;
			this.SPChar_MappedUnicode[15,6]=@"Å" ;
			this.SPChar_MappedUnicode[15,7]=@"Ž" ;
			this.SPChar_MappedUnicode[15,8]=@"Ő" ;
			this.SPChar_MappedUnicode[15,9]=@"Ű" ;
			this.SPChar_MappedUnicode[15,10]=@"Ğ" ;
			this.SPChar_MappedUnicode[15,11]=@"İ" ;
			this.SPChar_MappedUnicode[15,12]=@"Ş" ;
			this.SPChar_MappedUnicode[15,13]=@"ú" ;
			this.SPChar_MappedUnicode[15,14]=@"Ñ" ;
			// Code 0xFF, the last cell, yields a full block character.
			this.SPChar_MappedUnicode[15,15]=@"█" ;
			
		}


		/// <summary>
		/// SP 특수문자를 유니코드로 변경하여 리턴
		/// </summary>
		/// <param name="SPChar">유니코드로 변환할 SP 특수문자</param>
		/// <returns>유니코드문자열</returns>
		public  string SPCharToUnicode(int SPChar)
		{
			//0~255 범위의 SP 특수문자는 매핑된 유니코드 문자열로 리턴
			if( SPChar >= 0 && SPChar <= 255 )
				return SPChar_MappedUnicode[ (SPChar >> 4), (SPChar & 0xF) ];
			//범위를 벗어난 값은 빈 문자열 리턴
			else
				return String.Empty;
		}
		
		/// <summary>
		/// 주어진 LCD 영역의 텍스트 내용을 캡쳐
		/// </summary>
		/// <param name="startRow"> 텍스트 추출 시작 라인</param>
		/// <param name="endRow"> 텍스트 추출이 끝나는 라인(이 라인 포함)</param>
		/// <param name="inLcd">참조할 IpptCtrl.Display.LcdMatrix 객체 참조 인스턴스</param>
		/// <returns>지정된 라인 범위까지의 텍스트 내용</returns>
		public  string CaptureLcdText( int startRow 
			, int endRow
			, IpptCtrl.Display.LcdMatrix inLcd )
		{
			//IPPT 결과의 LCD는 1,2 두 라인으로 구성되어 있으나 FIELD_RESULT_LCD ICF 파일상에는 0,1 로 맵핑되어 있음.
			startRow -= 1;		//startRow == 0 ~ endRow == 1;
			// Only the shifted startRow is handed to GetText; endRow only sizes the read, so the
			// capture always starts at column 0 of startRow and asks for a multiple of 24
			// characters.
			endRow -= 1;
			// Counts 24 characters per display line, from startRow through endRow, both shifted.
			// For example, startRow 1 and endRow 2 become 0 and 1, and length (1 - 0 + 1) * 24 = 48.
			int length = (endRow-startRow+1)*24;

			// Anything appended before an exception stays in the builder, so a failed capture
			// returns the characters converted so far followed by the error text.
			System.Text.StringBuilder	capturedString	= new System.Text.StringBuilder();

			// Every exception type is caught below, so this overload reports failure only through
			// the returned string and never throws to its caller.
			try  {
				//지정된 라인 범위는 SP 특수문자 배열 값이므로 SPCharToUnicode 메소드를 실행하여 유니코드 스트링을 얻어낸 후 저장
				for( int i=0; i < inLcd.GetText(0, startRow, length ).Length; i++)
				{
					// Each element of the text GetText returns is passed to SPCharToUnicode as an
					// int code; element 0x41 becomes "A" from cell [4,1]. An element below 0 or
					// above 255 adds an empty string, so the result can be shorter than length.
					capturedString.Append(  SPCharToUnicode( inLcd.GetText(0, startRow, length )[i] ) );
				}

			}
				//append the exception to the captured text
			catch ( System.IO.FileNotFoundException ) {
				// FileNotFoundException derives from IOException, so this catch must stay above
				// the IOException one, since C# rejects a derived catch placed after its base.
				// This branch appends a fixed label without the exception message.
				capturedString.Append("Couldn't find file: " );
			}
			catch ( System.IO.IOException e ) {
				capturedString.Append("IOException: ");
				capturedString.Append(e.Message);
			}
			catch ( Exception e ) {
				// This catch takes every remaining exception type. Its label and message follow
				// the captured characters directly, with no line break between them.
				capturedString.Append("Exception: ");
				capturedString.Append(e.Message);
			}
			//return the captured text
			return capturedString.ToString();
		}

		/// <summary>
		/// 주어진 LCD 영역의 텍스트 내용을 캡쳐
		/// </summary>
		/// <param name="startRow"> 텍스트 추출 시작 라인</param>
		/// <param name="endRow"> 텍스트 추출이 끝나는 라인(이 라인 포함)</param>
		/// <param name="lcdMatrix">참조할 ipptext.LcdMatrix 객체 참조 인스턴스</param>
		/// <returns>지정된 라인 범위까지의 텍스트 내용</returns>
		public string CaptureLcdText( int startRow 
			, int endRow
			, ipptext.LcdMatrix lcdMatrix )
		{	
			// Unlike the other overload, this one treats the grid's first dimension as columns and
			// its second as rows, and it has no try block. An out-of-range row such as -1, from
			// startRow 0, makes the array access throw to the caller. If endRow is less than
			// startRow the loop never runs and an empty string is returned.
			System.Text.StringBuilder	capturedString	= new System.Text.StringBuilder();
	
			//주어진 lcd 영역의 줄)
			for( int outIdx = (startRow-1 ); outIdx <= (endRow-1); ++outIdx )
			{
				//한줄내의 글자들)
				for( int innIdx = 0; innIdx < lcdMatrix.mMatrixGrid.GetLength(0); ++innIdx )
					capturedString.Append(  SPCharToUnicode(lcdMatrix.mMatrixGrid[innIdx, outIdx]) );
			
				// Every captured row, including the last, ends with "\n". With startRow 1, endRow
				// 2 and a grid 24 columns wide, the result is 24 converted strings, a newline, 24
				// more and a final newline; the row width comes from the grid, not a fixed 24.
				capturedString.Append("\n");
			} //for
			//return the captured text
			return capturedString.ToString();
		}

	}
