using System;
using System.Text;
using System.Windows.Input;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Globalization;
using System.Collections.Generic;

namespace GalriVan {
/// <summary>
/// Formats text against the parsed slots of MaskDefinition; typed characters that fit no slot are
/// left out of the result.
/// </summary>
public class MaskedTextController: MaskDefinition{
	/// <summary>
	/// Initialize with a known mask.
	/// </summary>
	/// <param name="mask">The mask.  See the class description for details.</param>
	/// <param name="maxLength">The maximum length of the masked result.  This may be necessary in some cases if a prefix
	/// of the masked value could be valid.  (i.e. a mask of 999-9999 won't know that 123-45678 isn't valid without
	/// this information.)</param>
	/// <param name="culture">The users culture that specifies decimal separator, etc.</param>
	public MaskedTextController(string mask,int maxLength,CultureInfo culture)	:base(mask,maxLength,culture){}

	
	public MaskedTextController(){}

	/// <summary>
	/// Mask a value.
	/// </summary>
	/// <param name="text">The unmasked text.</param>
	/// <param name="maskName">Identifies the mask to apply.</param>
	/// <returns>String with the mask applied - the masked text may be different (and larger) than the original text.</returns>
	public override string ApplyMask(string text, string maskName)
	{
		string mask = MaskCatalog.GetMask(maskName, MaskCatalog.Culture);
		if (string.IsNullOrEmpty(mask))
		{
			return text;
		}

		if (string.IsNullOrEmpty(text))
		{
			return "";
		}

		bool needed = false;
		int pos = -1;

		// A pos of -1 means no caret, so the whole text is reformatted and no character is removed
		// as overstrike. A maxLength of 0 makes the mask's own length the limit.
		return new MaskedTextController(mask,0,MaskCatalog.Culture).TryEditText(text, ref pos, Key.None, false,out needed);
	}
	
	/// <summary>
	/// Keyboard filter.  Use this to call Mask when the masked text can be different than the original text.
	/// </summary>
	/// <param name="text">The unfiltered text.</param>
	/// <param name="pos">The character position to start masking at.  Value may be changed by the function to indicate
	/// the new character placement.</param>
	/// <param name="key">The key being pressed.</param>
	/// <param name="showMask">True if the untyped positions of the mask are shown as placeholders.</param>
	/// <param name="changeNeeded">True if the mask changed the text and it needs to be refreshed.</param>
	public string TryEditText(string text, ref int pos, Key key, bool showMask,out bool changeNeeded)
	{
		changeNeeded = false;
				
		// changeNeeded is set only when the formatted text differs from the input.
		string filtered = FilterText(text, ref pos, key, showMask);
		if (text != filtered)
		{
			changeNeeded = true;
			return filtered;
		}
		
		return text;
	}
	
	private string FilterText(string text, ref int pos, Key key, bool showMask)
	{
		if(text == null)
		{
			text = "";
		}
		  
		// When the mask starts with '*', text that already starts with '*' is not reformatted, and
		// a caret at 1 reduces it to the single '*'.
		if(IsHiddenInput && text.StartsWith("*"))
		{
			if(pos == 1)
			{
				return "*";
			}
			return text;
		}

		int oldPos = pos;
		//first check to see if the character should be deleted.
		if(oldPos >= 0)
		{
			// Untyped placeholders and separators at the end of a shown mask are stripped first,
			// so that oldPos is measured against typed text only.
			text = TrimTrailingLiterals(text);
			if(oldPos < text.Length)
			{
				// For any typed key, the character at oldPos is removed so the new one overwrites
				// it. Delete, Back and None leave the text as it is.
				if(key != Key.Delete 
					&& key != Key.Back 
					&& key != Key.None
					)
				{
					//check for overstrike here. //all we'll do here is replace the character(s) if it's not delete or backspace.
					text = text.Substring(0, oldPos) + text.Substring(oldPos + 1); 
				}
			}
			else 
			{
				// A caret at or past the end of the typed text counts as no caret, so it is placed
				// after the last formatted character.
				oldPos = -1;
			}
		}

		pos = 0;

		if(string.IsNullOrEmpty(text))
		{
			if (showMask == false)
			{
				return "";
			}
			// With an empty text and a shown mask, the caret skips the leading literals and the
			// full placeholder string is returned.
			while(LiteralSlots[pos])
			{
				pos++;
			}
			return new string(SlotChars);
		}

		if(MaskLength == 0)
		{
			return "";
		}

		StringBuilder sb = new StringBuilder();
		StringBuilder remaning = new StringBuilder();
		// maskOffset is the next unfilled slot. sb gets exactly one character per slot consumed.
		int maskOffset = 0;

		//copy the first part, just in case it doesn't go with the current text.
		while(LiteralSlots[maskOffset]	)
		{
			sb.Append(SlotChars[maskOffset]);
			maskOffset++;
		}

		bool hyphen = false;

		for(int charContainedOffset = 0; charContainedOffset < text.Length; charContainedOffset++)
		{
			char c = text[charContainedOffset];

			//trap the cases where we've run out of room to keep additionally typed text.
			if(maskOffset >= MaskLength)
			{
				remaning.Append(c);
				continue;
			}

			//we need to see if the current character actually matches something further up the mask
			int maskMatchOffset = -1;
			
			// Look ahead for the next literal that can be reached by skipping only optional slots.
			// With mask 99/99, typing "1/" gives "1_/" because slot 1 is skipped as '_'.
			for(int jj = maskOffset; jj < MaskLength; jj++)
			{
				if(LiteralSlots[jj])
				{
					maskMatchOffset = jj;
					break;
				}
				if(!OptionalSlots[jj])
				{
					break;
				}
			}

			if(maskMatchOffset >= 0 && c == SlotChars[maskMatchOffset])
			{
				for(; maskOffset <= maskMatchOffset; maskOffset++)
				{
					sb.Append(SlotChars[maskOffset]);
				}
				continue;
			}
			else
			{
				// Otherwise, literals at the current slot are emitted automatically, so the typed
				// character lands in the next input slot.
				while(maskOffset < MaskLength)
				{
					if(LiteralSlots[maskOffset])
					{
						sb.Append(SlotChars[maskOffset]);
						maskOffset++;
					}
					else
					{
						break;
					}
				}
			}

			if(maskOffset >= MaskLength)
			{
				remaning.Append(c);
				continue;
			}

			//now a character is masked, so we'll start doing some other text.
			if(c == '+' || c == '-')
			{
				if(AllowSign && hyphen == false)
				{
					sb.Append(c);
					maskOffset++;
					hyphen = true;
				}
				else
				{
					remaning.Append(c);
				}
			} 
			else if (c == ' ')
			{
				// Spaces need a '9', '#', '?' or 'a' slot. Digits need a '0', '9', '#', 'A' or 'a'
				// slot. Letters need an 'L', '?', 'A' or 'a' slot.
				if(SpaceSlots[maskOffset])
				{
					sb.Append(c);
					maskOffset++;
				}
				else
				{
					remaning.Append(c);
				}
			}
			else if (Char.IsDigit(c))
			{
				if(EditableSlots[maskOffset])
				{
					sb.Append(c);
					maskOffset++;
				}
				else
				{
					remaning.Append(c);
				}
			
			}
			else if(Char.IsLetter(c))
			{
				if(LetterSlots[maskOffset])
				{
					// The case comes from the '<', '>' or '|' that was in effect when this slot
					// was parsed.
					if(CaseShifts[maskOffset] == CaseShift.LowerCase)
					{
						sb.Append(char.ToLower(c));
					}
					else if(CaseShifts[maskOffset] == CaseShift.UpperCase)
					{
						sb.Append(char.ToUpper(c));
					}
					else
					{
						sb.Append(c);
					}

					maskOffset++;
				}
				else
				{
					remaning.Append(c);
				}
			}
			else
			{
				remaning.Append(c);
			}
		}

		bool backspace = key == Key.Back;
		// The caret stays at oldPos and steps forward over literals. Backspace instead steps back
		// over them, so it lands before a separator.
		if(oldPos >= 0)
		{
			pos = oldPos;
			if(!backspace)
			{
				while(pos < MaskLength)
				{
					if(!LiteralSlots[pos])
					{
						break;
					}
					pos++;
				}
			}
		}
		else
		{
			pos = maskOffset;
		}

		if(backspace)
		{
			while(pos > 0)
			{
				if(!LiteralSlots[pos-1])
				{
					break;
				}
				pos--;
			}
		}
		
		// A shown mask gets the rest of its placeholders. Otherwise trailing literals are dropped,
		// so the text never ends in an untyped separator.
		if (showMask == true)
		{
			//add all the trailing mask (i.e. the inputs are printed as placeholders)
			for(; maskOffset < MaskLength; maskOffset++)
			{
				sb.Append(SlotChars[maskOffset]);
			}
		}
		else
		{
			while(maskOffset > 0 && LiteralSlots[maskOffset - 1])
			{
				maskOffset--;
			}
		}
		
		// This only cuts the literals trimmed above, and it keeps the caret inside the result.
		if(sb.Length > maskOffset)
		{
			sb = sb.Remove(maskOffset, sb.Length - maskOffset);
			
			if (pos > maskOffset)
			{
				pos = maskOffset;
			}
		}

		return sb.ToString();
	}//end filter
	
	
}//end Mask class
/// <summary>
/// Summary description for MaskController.
/// </summary>
public class MaskDefinition
{
	/// <summary>
	/// An emum detailing how casting should occur.
	/// </summary>
	public enum CaseShift : byte
	{
		/// <summary>
		/// normal character - no shifting
		/// </summary>
		None,
		/// <summary>
		/// force lower case on next character
		/// </summary>
		LowerCase,
		/// <summary>
		/// force upper case on next character
		/// </summary>
		UpperCase
	};
	
	/// <summary>
	/// The length of the masked text.
	/// </summary>
	public int MaskLength;
	/// <summary>
	/// True if a '+' or '-' sign may be typed.  Used for phone #s, currency.
	/// </summary>
	public bool AllowSign;
	/// <summary>
	/// Storage for the mask characters that will occur whether or not they are typed.
	/// </summary>
	public char[] SlotChars;
	/// <summary>
	/// A list that designates which positions have masked characters.
	/// </summary>
	public bool[] LiteralSlots;
	/// <summary>
	/// Holds a list of how the cases of the given positions change.
	/// </summary>
	public CaseShift[] CaseShifts;
	/// <summary>
	/// Holds a list of the positions that can have digits.
	/// </summary>
	public bool[] EditableSlots;
	/// <summary>
	/// Holds a list of the positions that can have letters.
	/// </summary>
	public bool[] LetterSlots;
	/// <summary>
	/// Holds a list of the positions that can have spaces.
	/// </summary>
	public bool[] SpaceSlots;
	/// <summary>
	/// Holds a list of the positions that are optional.
	/// </summary>
	public bool[] OptionalSlots;
	/// <summary>
	/// The maximum length of the masked text.
	/// </summary>
	public int MaxLength;
	/// <summary>
	/// True if the mask starts with '*'.
	/// </summary>
	public bool IsHiddenInput;
	
	/// <summary>
	/// Empty Constructor
	/// </summary>
	public MaskDefinition()
	{
	}
		
	/// <summary>
	/// Initialize with a known mask.
	/// </summary>
	/// <param name="mask">The mask.  See the class description for details.</param>
	/// <param name="maxLength">The maximum length of the masked result.  This may be necessary in some cases if a prefix
	/// of the masked value could be valid.  (i.e. a mask of 999-9999 won't know that 123-45678 isn't valid without
	/// this information.)</param>
	/// <param name="culture">The general culture to use.  Used most important for decimal separator.</param>
	public MaskDefinition(string mask,int maxLength,CultureInfo culture)
	{
		MaxLength = maxLength;

		// Case markers and backslashes take no slot, so they are not counted in MaskLength. A
		// leading '*' only flags hidden input.
		string MaskStarTrimmed = mask;
		MaskStarTrimmed = MaskStarTrimmed.Replace("<","");
		MaskStarTrimmed = MaskStarTrimmed.Replace(">","");
		MaskStarTrimmed = MaskStarTrimmed.Replace("|","");
		MaskStarTrimmed = MaskStarTrimmed.Replace("\\","");
				
		MaskLength = MaskStarTrimmed.Length;

		if(MaskStarTrimmed.StartsWith("*"))
		{
			MaskLength--;
			IsHiddenInput = true;
			
			mask = mask.Substring(1);
		}

		// A maxLength of 0 means the mask's own length. A smaller value cuts the mask: with
		// 999-9999 and 5, the slots are 999-9.
		if(MaxLength == 0)
		{
			MaxLength = MaskLength;
		}

		if(MaskLength > MaxLength)
		{
			MaskLength = MaxLength;	
		}

		SlotChars = new char[MaskLength];
		LiteralSlots = new bool[MaskLength];
		CaseShifts = new CaseShift[MaskLength];

		AllowSign = false;
		EditableSlots = new bool[MaskLength];
		LetterSlots = new bool[MaskLength];
		SpaceSlots = new bool[MaskLength];
		OptionalSlots = new bool[MaskLength];

		int p = 0;
		CaseShift shifter = CaseShift.None;
		bool esc = false;
		int lastMatchable = 0;
		for(int i = 0; i < mask.Length; i++)
		{
			if(esc)
			{
				SlotChars[p] = mask[i];
				LiteralSlots[p] = true;
				p++;
				esc = false;
				if(p == MaskLength)
				{
					break;
				}
				continue;
			}

			switch(mask[i])
			{
				case '<':
					shifter = CaseShift.LowerCase;
					break;
				case '>':
					shifter = CaseShift.UpperCase;
					break;
				case '|':
					shifter = CaseShift.None;
					break;
				case '.':
					// The culture's decimal separator, group separator and currency symbol are
					// used, but only their first character.
					SlotChars[p] = culture.NumberFormat.NumberDecimalSeparator[0];
					LiteralSlots[p] = true;
					p++;
					break;
				case ',':
                    SlotChars[p] = culture.NumberFormat.NumberGroupSeparator[0];
					LiteralSlots[p] = true;
					p++;
					break;
				case '/':
					SlotChars[p] = '/';
					LiteralSlots[p] = true;
					p++;
					break;
				case ':':
					SlotChars[p] = ':';
					LiteralSlots[p] = true;
					p++;
					break;
				case '$':
					SlotChars[p] = culture.NumberFormat.CurrencySymbol[0];
					LiteralSlots[p] = true;
					p++;
					break;
				// The next mask character becomes a literal, whatever it is.
				case '\\':
					esc = true;
					break;
				// The '0' and 'L' slots are not optional. Optional slots only matter to the
				// literal lookahead during formatting.
				case '0':
					EditableSlots[p] = true;
					LiteralSlots[p] = false;
					CaseShifts[p] = shifter;
					lastMatchable = p;
					p++;
					break;
				case '9':
					EditableSlots[p] = true;
					SpaceSlots[p] = true;
					OptionalSlots[p] = true;
					LiteralSlots[p] = false;
					CaseShifts[p] = shifter;
					lastMatchable = p;
					p++;
					break;
				case '#':
					EditableSlots[p] = true;
					SpaceSlots[p] = true;
					AllowSign = true;
					OptionalSlots[p] = true;
					LiteralSlots[p] = false;
					CaseShifts[p] = shifter;
					lastMatchable = p;
					p++;
					break;
				case 'L':
					LetterSlots[p] = true;
					LiteralSlots[p]= false;
					CaseShifts[p] = shifter;
					lastMatchable = p;
					p++;
					break;
				case '?':
					LetterSlots[p] = true;
					SpaceSlots[p] = true;
					OptionalSlots[p] = true;
					LiteralSlots[p] = false;
					CaseShifts[p] = shifter;
					lastMatchable = p;
					p++;
					break;
				case 'A':
					LetterSlots[p] = true;
					EditableSlots[p] = true;
					OptionalSlots[p] = true;
					LiteralSlots[p] = false;
					CaseShifts[p] = shifter;
					lastMatchable = p;
					p++;
					break;
				case 'a':
					LetterSlots[p] = true;
					EditableSlots[p] = true;
					SpaceSlots[p] = true;
					OptionalSlots[p] = true;
					LiteralSlots[p] = false;
					CaseShifts[p] = shifter;
					lastMatchable = p;
					p++;
					break;
				// Any other character is a literal that is shown as it is.
				default:
					SlotChars[p] = mask[i];
					LiteralSlots[p] = true;
					p++;
					break;
			}//end switch
			// Mask characters beyond MaxLength are ignored.
			if(p == MaskLength)
			{
				break;
			}
		}//end for

		//this fills out the last character in case the user types the current max length -- we already know
		//that that character isn't used elsewhere in the prefix.
		while(p < MaskLength)
		{
			// Slots left unset copy the kinds of the last input slot, but are never optional.
			LetterSlots[p] = LetterSlots[lastMatchable];
			EditableSlots[p] = EditableSlots[lastMatchable];
			SpaceSlots[p] = SpaceSlots[lastMatchable];
			LiteralSlots[p] = false;
			CaseShifts[p] = shifter;
			
			p++;
		}

		for(int i = 0; i < MaskLength; i++)
		{
			if(!LiteralSlots[i])
			{
				// '_' is the placeholder that shows untyped input slots.
				SlotChars[i] = '_';
			}
		}
	}//end Mask constructor
	
	/// <summary>
	/// Remove trailing mask characters off of the text so that we can later obtain the prefix and suffix
	/// when updating the text.
	/// </summary>
	/// <param name="text">The text, including never typed masked areas.</param>
	/// <returns>The text with the trailing mask removed (the user typed text).</returns>
	public string TrimTrailingLiterals(string text)
	{
		// The text is matched backwards against the placeholder string. With ___-____, "12_-____"
		// becomes "12".
		string maskString = new string(SlotChars);
		int maskOffset = maskString.Length - 1;
		int textOffset = text.Length;
		while(textOffset > 0 && maskOffset >= 0 && text[textOffset - 1] == maskString[maskOffset])
		{
			maskOffset--;
			textOffset--;
		}	
			
		return text.Substring(0, textOffset);
	}
	
	/// <summary>
	/// Mask a value.
	/// </summary>
	/// <param name="text">The unmasked text.</param>
	/// <param name="maskName">Identifies the mask to apply.</param>
	/// <returns>String with the mask applied - the masked text may be different (and larger) than the original text.</returns>
	public virtual string ApplyMask(string text, string maskName)
	{
		// Only overrides format. Calling this on a plain MaskDefinition always throws.
		throw new Exception("Did you forget to override MaskController?");
	}
}//end Mask class
}
