/*
 * Two keystroke validators for TMP input fields. Each receives the current text, the caret
 * position and the typed character by reference, edits text and pos itself, and returns the
 * character when it is accepted or (char)0 when it is rejected. The digit validator appends any
 * digit. The phone validator builds the string "(ddd) ddd-dddd" by choosing, from the current text
 * length, which punctuation to add along with the digit.
 */
namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function for only whole numbers
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Only the ASCII digits '0' to '9' pass. The digit is always appended to the end of
            // text, whatever pos held, and pos then moves one step to the right.
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch; // Input validated.
            }

            // Returning the null character rejects the keystroke, and text and pos are left
            // unchanged.
            return (char)0; // Invalid input
        }
    }

    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function for formatting whole numbers as phone numbers
        public override char Validate(ref string text, ref int pos, char ch)
        {
            UnityEngine.Debug.Log("Trying to validate...");

            // Non-digits are rejected before the text is touched.
            if (ch < '0' || ch > '9')
                return (char)0; // Invalid input; Input character is ignored.

            int textLength = text.Length;
            // The loop visits every length from 0 up to the current length. Only the case equal to
            // textLength appends anything, but every case visited overwrites pos, so pos ends with
            // the value from the case for textLength. At a length of 14 or more no case appends,
            // text is unchanged, pos ends at 14 and ch is still returned.
            for (int curpos = 0; curpos < textLength + 1; curpos++)
            {
                switch (curpos)
                {
                    // For empty text and '5', the result is "(5" with pos 2.
                    case 0:
                        if (curpos == textLength)
                            text = "(" + ch;

                        pos = 2;
                        break;
                    case 1:
                        if (curpos == textLength)
                            text += ch;

                        pos = 2;
                        break;
                    case 2:
                        if (curpos == textLength)
                            text += ch;

                        pos = 3;
                        break;
                    case 3:
                        // For "(55" (length 3) and '5', the result is "(555) " with pos 6, so the
                        // closing bracket and the space are added with the third digit.
                        if (curpos == textLength)
                            text = text + ch + ") ";

                        pos = 6;
                        break;
                    case 4:
                        // Cases 4 and 5 restore punctuation after a deletion. For example, "(555"
                        // and '1' give "(555) 1".
                        if (curpos == textLength)
                            text = text + ") " + ch;

                        pos = 7;
                        break;
                    case 5:
                        if (curpos == textLength)
                            text = text + " " + ch;

                        pos = 7;
                        break;
                    case 6:
                        if (curpos == textLength)
                            text += ch;

                        pos = 7;
                        break;
                    case 7:
                        if (curpos == textLength)
                            text += ch;

                        pos = 8;
                        break;
                    case 8:
                        // For "(555) 12" (length 8) and '3', the result is "(555) 123-" with pos
                        // 10. Case 9 adds the hyphen if it is missing.
                        if (curpos == textLength)
                            text = text + ch + "-";

                        pos = 10;
                        break;
                    case 9:
                        if (curpos == textLength)
                            text = text + "-" + ch;

                        pos = 11;
                        break;
                    case 10:
                        if (curpos == textLength)
                            text += ch;

                        pos = 11;
                        break;
                    case 11:
                        if (curpos == textLength)
                            text += ch;

                        pos = 12;
                        break;
                    case 12:
                        if (curpos == textLength)
                            text += ch;

                        pos = 13;
                        break;
                    case 13:
                        if (curpos == textLength)
                            text += ch;

                        pos = 14;
                        break;
                }
            }

            return ch; // Return the input character to indicate valid input.
        }
    }
}
