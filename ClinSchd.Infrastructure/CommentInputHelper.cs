using System;
using System.Windows;
using System.Text.RegularExpressions;

namespace ClinSchd.Infrastructure
{
    /// <summary>
    /// Both checks use a negated character class, so any regex match means at least one disallowed
    /// character.
    /// </summary>
    public static class CommentInputHelper
    {
        //only alphanumeric values, numbers, some punctuation marks, and returns are allowed; no emojis 
        private const string ALLOWED_PATTERN = @"[^A-Z0-9 ,.!@<>#%&*~$()?+-=/'""\r\n\t]";
        private const string PASTE_PARSING_ERROR_HEADER = "Error Parsing Pasted Text";
        private const string ALLOWED_INPUT_MESSAGE = @"Letters a-z and A-Z, numeric values 0-9, and the following symbols and punctuation: ,.!@<>#%&*~$()?+-=/'""";
        private const string INVALID_CHARACTERS_MESSAGE_HEADER = "Invalid Character(s) Detected";

        ///<summary>Checks provided text for characters that my be invalid, returns true if there are no invalid characters detected</summary>
        public static bool IsTextAllowed(string text)
        {
            try
            {
                // IgnoreCase lets the A-Z set accept lowercase letters too.
                var regex = new Regex(ALLOWED_PATTERN, RegexOptions.IgnoreCase);
                // The +-= in the pattern is a range from '+' to '=' that includes ';', so a
                // semicolon has to be rejected by this extra test.
                return !regex.IsMatch(text) && !text.Contains(";");
            }
            catch
            {
                // Any exception counts as allowed, including null text, which makes IsMatch throw.
                return true;
            }
        }

        ///<summary>This method can be used to remove invalid characters after text has been pasted into a comment string, it will also show notification dialog to user</summary>
        public static void OnTextPasted(object sender, DataObjectPastingEventArgs e, Action<string,string> handleInvalidCharacters, Action<string,string> handlePasteException)
        {
            try // remove invalid characters from pasted comment text copied to clipboard from other source like email 
            {
                var regex = new Regex(ALLOWED_PATTERN, RegexOptions.IgnoreCase); //detect invalid characters
                string originalpastedString = (string)e.DataObject.GetData(typeof(string)); //the pasted string, which is invalid
                // An empty or whitespace-only paste leaves the original data object in place.
                if (string.IsNullOrWhiteSpace(originalpastedString))
                    return;

                DataObject newDataObject = new DataObject(); //create a new data object to replace pasted string
                // For example, "Hi; 5 µg" becomes "Hi; 5 g" here, then "Hi 5 g" after the next
                // line.
                string validpastedString = regex.Replace(originalpastedString, ""); //regex find invalid characters and remove
                validpastedString = validpastedString.Replace(";", ""); //semicolons aren't included in regex, but they should be also
                // Only plain text is set, so any other clipboard format is dropped from the paste.
                newDataObject.SetData(DataFormats.Text, validpastedString); //set the pasted text as the new validated string

                e.DataObject = newDataObject; //replace the text appended to the comment field with the valid string
                if (originalpastedString != validpastedString) //inform the user that some characters were invalid
                {
                    string invalidCharactersMessage = $"Invalid characters were detected in the pasted text and will be removed. Allowed characters include:\n{ALLOWED_INPUT_MESSAGE}";
                    // BeginInvoke defers the dialog until after the paste completes. It needs
                    // Application.Current to be set.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => handleInvalidCharacters?.Invoke(invalidCharactersMessage, INVALID_CHARACTERS_MESSAGE_HEADER)));
                }
            }
            catch (Exception ex)
            { 
                //if there is some unforseen error with the paste action, just accept no input to the comment field for the time being as a "catch all" safeguard
                DataObject emptyDataObject = new DataObject();
                emptyDataObject.SetData(DataFormats.Text, ""); //set no text to paste into comment field
                // On any failure nothing is pasted, so unfiltered text never reaches the field.
                e.DataObject = emptyDataObject; //replace the paste events text appended to the comment field with the empty value

                if (handlePasteException != null) //if handle paste error event is provided, show message that the pasted input may not appear correctly
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => handlePasteException?.Invoke(ex.Message, PASTE_PARSING_ERROR_HEADER)));
            }
        }

        public static void HandleInvalidTypedCharacter(string invalidEntry, Action<string,string> handleInvalidCharacterEntry)
        {
            // The callback is invoked without a null check, so it must not be null.
            handleInvalidCharacterEntry($"Some characters can not be entered.\nInvalid character detected: \"{invalidEntry}\". Allowed characters include:\n{ALLOWED_INPUT_MESSAGE}", INVALID_CHARACTERS_MESSAGE_HEADER);
        }

        public static string BuildPasteErrorString(string exceptionMessage)
        {
            return $"There was a problem parsing the pasted text in the comment field. Try typing in the comment if the problem persists\nError Text: {exceptionMessage}";
        }
    }
}
