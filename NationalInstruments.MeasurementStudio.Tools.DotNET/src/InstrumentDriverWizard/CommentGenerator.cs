/*
 * Builds XML documentation comments for generated members out of driver help text, adding each
 * line as a doc-comment statement to a CodeDom comment collection. The public Populate methods
 * emit blocks in a fixed order: the summary first, then param or value blocks, then returns. Every
 * line goes through AddComment, which prepends the prefix given to the constructor. Help text is
 * handled by PopulateContent, which does one of two things. It either XML-escapes the text line by
 * line, or, when removeHtmlTags is set, strips HTML, normalizes line-break tags, splits at line
 * breaks and applies replacement codes. Those codes are read once, in the constructor, from an XML
 * file beside the executing assembly.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.InstrumentDriverWizard
{
    // Generates XML Documentation Comments
    class CommentGenerator
    {
        /// <summary>
        /// Character strings that are used to decipher the HTML information that the Driver Wizard gets from the driver files
        /// </summary>
        private const string HtmlStartTag = "<";
        private const string HtmlEndTag = ">";
        private const char NewLine = '\n';
        private const char Tab = '\t';
        private const char Whitespace = ' ';
        private const char ForwardSlash = '/';
        /// <summary>
        /// Resolved against the executing assembly's folder, not the working directory.
        /// </summary>
        private const string HtmlReplacementCodesFileName = @"HtmlReplacementCodes.xml";

        /// <summary>
        /// Text put before every emitted comment line, including tag lines such as
        /// "&lt;summary&gt;".
        /// </summary>
        private string _prefix;

        public CommentGenerator() : this(string.Empty)
        {
        }
        
        /// <summary>
        /// Starts empty, so FixHtmlTagsForIntellisense changes nothing when the codes file is
        /// absent.
        /// </summary>
        private HtmlReplacementCode[] replacementCodes = new HtmlReplacementCode[0];

        public CommentGenerator(string prefix)
        {
            ParameterCheck.ValidateNotNull(prefix, "prefix");
            _prefix = (prefix == null) ? string.Empty : prefix;
            LoadHtmlReplacementCodes();
        }

        #region PublicMethods

        /// <summary>
        /// The summary is the string form of attr.InherentType. No param, value or returns block is
        /// added.
        /// </summary>
        public void PopulatePropertyComments(CodeCommentStatementCollection comments, AttributeDescription attr, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.NoValidation(attr, "attr");
            PopulateMethodSummary(comments, attr.InherentType.ToString(), removeHtmlTags);
        }

        /// <summary>
        /// Adds a summary, one param block per parameter except the instrument handle, and a
        /// returns block only when ReturnHelp is non-empty.
        /// </summary>
        public void PopulateMethodComments(CodeCommentStatementCollection comments, DriverFunction driverFunction, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
            PopulateMethodSummary(comments, driverFunction.Help, removeHtmlTags);
            PopulateParameterSummaries(comments, driverFunction.Parameters, removeHtmlTags);
            PopulateReturnSummary(comments, driverFunction.ReturnHelp, removeHtmlTags);
        }

        /// <summary>
        /// Same output as PopulateMethodComments, but never adds a returns block.
        /// </summary>
        public void PopulateConstructorComments(CodeCommentStatementCollection comments, DriverFunction driverFunction, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(driverFunction, "driverFunction");
            PopulateMethodSummary(comments, driverFunction.Help, removeHtmlTags);
            PopulateParameterSummaries(comments, driverFunction.Parameters, removeHtmlTags);
        }

        /// <summary>
        /// Adds a summary plus exactly one param block, both taken from plain strings rather than
        /// from a DriverFunction.
        /// </summary>
        public void PopulateDefaultConstructorComments(CodeCommentStatementCollection comments, string constructorSummary, string parameterName, string parameterSummary, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(constructorSummary, "constructorSummary");
            ParameterCheck.ValidateNotNull(parameterName, "parameterName");
            ParameterCheck.ValidateNotNull(parameterSummary, "parameterSummary");
            PopulateMethodSummary(comments, constructorSummary, removeHtmlTags);
            PopulateParameterSummaries(comments, parameterName, parameterSummary, removeHtmlTags);
        }

        /// <summary>
        /// Writes the summary, then the value block. An empty propertyValue leaves out the value
        /// block, but the summary is still written.
        /// </summary>
        public void PopulatePropertyComments(CodeCommentStatementCollection comments, string propertySummary, string propertyValue, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(propertySummary, "propertySummary");
            ParameterCheck.ValidateNotNull(propertyValue, "propertyValue");
            PopulateMethodSummary(comments, propertySummary, removeHtmlTags);
            PopulatePropertyValue(comments, propertyValue, removeHtmlTags);
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// An empty summary still yields three lines: the opening tag, one blank line from
        /// PopulateContent, and the closing tag.
        /// </summary>
        private void PopulateMethodSummary(CodeCommentStatementCollection comments, string summary, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(summary, "summary");
            AddComment(comments, "<summary>");
            PopulateContent(comments, summary, removeHtmlTags);
            AddComment(comments, "</summary>");
        }

        private void PopulateParameterSummaries(CodeCommentStatementCollection comments, List<Parameter> parameters, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(parameters, "parameters");
            foreach (Parameter p in parameters)
            {
                // Do not add comment for definition for Handle Parameter, this is added automatically in Parameter Property Pane
                if (p.Name != "Instrument_Handle")
                {
                    // ToXml escapes the name, so characters such as & or < cannot break the tag
                    // markup.
                    AddComment(comments, 
                        string.Format(CultureInfo.InvariantCulture, "<param name=\"{0}\">", ToXml(p.Name)));
                    PopulateContent(comments, p.Help, removeHtmlTags);
                    AddComment(comments, "</param>");
                }
                
            }
        }

        private void PopulateReturnSummary(CodeCommentStatementCollection comments, string summary, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(summary, "summary");
            // Past the null check, an empty summary leaves out the returns block entirely instead
            // of emitting empty tags.
            if (string.IsNullOrEmpty(summary)) return;
            AddComment(comments, "<returns>");
            PopulateContent(comments, summary, removeHtmlTags);
            AddComment(comments, "</returns>");
        }

        /// <summary>
        /// Overload for a single named parameter. It gives the same output as one pass of the list
        /// overload, but without the handle-name exclusion.
        /// </summary>
        private void PopulateParameterSummaries(CodeCommentStatementCollection comments, string parameterName, string parameterSummary, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(parameterName, "parameterName");
            ParameterCheck.ValidateNotNull(parameterSummary, "parameterSummary");
            AddComment(comments, string.Format(CultureInfo.InvariantCulture, "<param name=\"{0}\">", ToXml(parameterName)));
            PopulateContent(comments, parameterSummary, removeHtmlTags);
            AddComment(comments, "</param>");
        }

        private void PopulatePropertyValue(CodeCommentStatementCollection comments, string propertyValue, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(propertyValue, "propertyValue");
            if (string.IsNullOrEmpty(propertyValue)) return;
            AddComment(comments, "<value>");
            PopulateContent(comments, propertyValue, removeHtmlTags);
            AddComment(comments, "</value>");
        }

        /// <summary>
        /// The true flag marks each statement as a documentation comment, so the C# provider writes
        /// it with the /// marker.
        /// </summary>
        private void AddComment(CodeCommentStatementCollection comments, string comment)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(comment, "comment");
            comments.Add(new CodeCommentStatement(_prefix + comment, true));
        }

        private void PopulateContent(CodeCommentStatementCollection comments, string commentsWithHtml, bool removeHtmlTags)
        {
            ParameterCheck.ValidateNotNull(comments, "comments");
            ParameterCheck.ValidateNotNull(commentsWithHtml, "commentsWithHtml");
            // HTML path, traced for "a<br/>b": RemoveHtmlTags leaves the br tag in place,
            // HandleBrOrHrTags rewrites it to "<br>", and the split yields the lines "a" and "b".
            // Lines here are not run through ToXml; only the replacement codes alter their
            // characters.
            if (removeHtmlTags)
            {
                // Trim out the HTML tags and replace them with whitespace, carriage return, line returns as appropriate
                string resultWithNoHtmlTags = RemoveHtmlTags(commentsWithHtml);
                resultWithNoHtmlTags = HandleBrOrHrTags(resultWithNoHtmlTags, "<br");
                resultWithNoHtmlTags = HandleBrOrHrTags(resultWithNoHtmlTags, "<br");

                // Break the comment text into individual lines. - The XML Doc Comments on methods colorize and generate Intellisense based 
                // on what is in the comments. We need to modify the comment text so that the AddComment - GenerateStatement will 
                // colorize the Intellisense text properly.
                string[] lines = resultWithNoHtmlTags.Split(new string[] { "\n", "<br>", "<br>" }, StringSplitOptions.None);

                // Modify an individual line so that Intellisense will appear on the XML Doc tags
                foreach (string line in lines)
                {
                    string str = FixHtmlTagsForIntellisense(line);
                    AddComment(comments, str);
                }
            }
            else
            {
                // Plain path: splits only at '\n', so text with "\r\n" keeps a trailing '\r' on
                // each line. Each line is XML-escaped, so "a<b" becomes "a&lt;b".
                foreach (string s in commentsWithHtml.Split(NewLine))
                {
                    AddComment(comments, ToXml(s));
                }
            }
        }

        /// <summary>
        /// XmlTextWriter.WriteString turns markup characters into entity references, such as &amp;
        /// to &amp;amp; and &lt; to &amp;lt;, and the text accumulated in the StringWriter is
        /// returned.
        /// </summary>
        private static string ToXml(string s)
        {
            ParameterCheck.ValidateNotNull(s, "s");
            using (StringWriter strWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                XmlTextWriter xmlTextWriter = new XmlTextWriter(strWriter);
                xmlTextWriter.WriteString(s);
                return strWriter.ToString();
            }
        }

        /// <summary>
        /// Scans for each '&lt;' and lets RemoveCurrentHtmlTag decide what to do with it. The loop
        /// ends because every call either shortens the string or moves index forward. When it
        /// shortens the string, index stays put, so the text shifted into that spot is scanned
        /// next. Text with no '&lt;' comes back unchanged.
        /// </summary>
        private string RemoveHtmlTags(string htmlString)
        {
            int index = 0;
            index = htmlString.IndexOf(HtmlStartTag, index, StringComparison.OrdinalIgnoreCase);
            while (index != -1)
            {
                // Assign startIndex start of tag
                htmlString = RemoveCurrentHtmlTag(htmlString, ref index);
                index = htmlString.IndexOf(HtmlStartTag, index, StringComparison.OrdinalIgnoreCase);
            }

            return htmlString;
        }

        /// <summary>
        /// Handles the tag whose '&lt;' sits at startIndex, returns the new string, and sets
        /// startIndex to where scanning resumes. Trace for "&lt;b&gt;Hi&lt;/b&gt;\n": the tag is
        /// "&lt;b", its first '&gt;' is at 2, and the end tag "&lt;/b&gt;" is found at 5. The end
        /// tag is removed, then "&lt;b&gt;", leaving "Hi\n" with startIndex still 0.
        /// </summary>
        private string RemoveCurrentHtmlTag(string htmlString, ref int startIndex)
        {
            // Initialize local variables
            string htmlTag = string.Empty;
            int origStartIndex = startIndex;

            int endIndex;
            // The tag that we are removing is the substring after the HtmlStartTag
            int tagIndex = origStartIndex + HtmlStartTag.Length;
            
            // Validate the HTML tag
            if (!ValidHtmlTag(htmlString, tagIndex))
            {
                // Invalid tag.
                startIndex = tagIndex;
                return htmlString;
            }

            // Go to current tag and find next tag end
            endIndex = htmlString.IndexOf(HtmlEndTag, tagIndex, StringComparison.OrdinalIgnoreCase);
            // With no '>' anywhere after it, the '<' cannot open a tag and is kept.
            if (endIndex == -1)
            {
                // No closing bracket
                startIndex = tagIndex;
                return htmlString;
            }
           
            // Get the HtmlTagType
            htmlTag = GetHtmlTag(htmlString, tagIndex);
            // Self-closing form such as "<x/>": the tag is removed outright, along with one
            // newline directly after it. br and hr are excluded so they survive for
            // HandleBrOrHrTags and the line split.
            if (htmlString[endIndex - 1] == ForwardSlash && string.Compare(htmlTag, "<br", true) != 0 && string.Compare(htmlTag, "<hr", true) != 0)
            {
                // <.../> Form

                // Remove New Lines
                if (htmlString.Length - endIndex > 1 && htmlString[endIndex + 1] == NewLine)
                {
                    endIndex++;
                }

                // Return a string with the information removed
                htmlString = htmlString.Remove(origStartIndex, (endIndex - origStartIndex) + 1);
                return htmlString;
            }
            else if (htmlString.IndexOf(HtmlStartTag, tagIndex, (endIndex - tagIndex), StringComparison.OrdinalIgnoreCase) != -1)
            {
                // Remove the startTag only if it is the deepest tag in the hierarchy of tags
                startIndex = tagIndex;
                return htmlString;
            }
            else
            {
                // Search for the end tag i.e </...>
                int endTag;
                // Builds the closing form by inserting '/' after '<', so "<b" becomes "</b>". The
                // search starts at this tag's '>' and ignores case.
                string endString = htmlTag.Insert(HtmlStartTag.Length, ForwardSlash.ToString()) + HtmlEndTag;
                endTag = htmlString.IndexOf(endString, endIndex, StringComparison.OrdinalIgnoreCase);
                if (endTag == -1)
                {
                    // DOCTYPE, img and link are removed as single tags when no closing tag
                    // follows. Any other unmatched tag stays in the text, and scanning resumes at
                    // its '>'.
                    if (string.Compare(htmlTag, "<!DOCTYPE", true) == 0 || string.Compare(htmlTag, "<img", true) == 0 || string.Compare(htmlTag, "<link", true) == 0)
                    {
                        htmlString = htmlString.Remove(origStartIndex, (endIndex - origStartIndex) + 1);
                        return htmlString;
                    }
                    else
                    {
                        startIndex = endIndex;
                        return htmlString;
                    }
                }
                // A head element is removed together with everything up to and including its
                // closing tag.
                if (string.Compare(htmlTag, "<head", true) == 0)
                {
                    htmlString = htmlString.Remove(origStartIndex, endTag + endString.Length - origStartIndex);
                    return htmlString;
                }
                else
                {
                    // The closing tag is removed before the opening tag, because removing the
                    // opening one first would shift endTag. A newline just before the closing tag
                    // is removed with it.
                    int strLen = endString.Length;
                    if (htmlString[endTag - 1] == NewLine)
                    {
                        endTag--;
                        strLen++;
                    }
                    htmlString = htmlString.Remove(endTag, strLen);
                    
                    // New Lines
                    if (htmlString.Length - endIndex > 1 && htmlString[endIndex + 1] == NewLine)
                    {
                        endIndex++;
                    }
                    
                    htmlString = htmlString.Remove(origStartIndex, (endIndex - origStartIndex) + 1);
                    return htmlString;
                }
            }
        }

        /// <summary>
        /// True when a character follows '&lt;' and that character is not a space, tab or '\n'.
        /// </summary>
        private bool ValidHtmlTag(string htmlString, int tagIndex)
        {
            if ((tagIndex < htmlString.Length) && (!IsWhitespace(htmlString[tagIndex])))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns "&lt;" plus the tag name, read until whitespace, '&gt;' or '/'. For example,
        /// "&lt;a href=x&gt;" gives "&lt;a", "&lt;br/&gt;" gives "&lt;br", and a closing tag such
        /// as "&lt;/b&gt;" gives just "&lt;".
        /// </summary>
        private string GetHtmlTag(string htmlString, int tagIndex)
        {
            string htmlTag = HtmlStartTag;
            while (tagIndex < htmlString.Length)
            {
                if (IsWhitespace(htmlString[tagIndex]))
                {
                    break;
                }
                
                if (string.Compare(htmlString[tagIndex].ToString(), HtmlEndTag, true) == 0 || htmlString[tagIndex] == ForwardSlash)
                {
                    // Not HTML Tag
                    break;
                }

                htmlTag = htmlTag + htmlString[tagIndex].ToString();
                tagIndex++;
            }

            return htmlTag;
        }

        /// <summary>
        /// Only space, tab and '\n' count; '\r' and other whitespace are treated as ordinary tag
        /// characters.
        /// </summary>
        private bool IsWhitespace(char ch)
        {
            if (ch == Whitespace || ch == Tab || ch == NewLine)
                return true;

            return false;
        }

        /// <summary>
        /// Exceptions are swallowed, so a file that fails to load or parse leaves either no codes
        /// or only those read before the failure.
        /// </summary>
        private void LoadHtmlReplacementCodes()
        {
            try
            {
                // Find the html replacement codes file, and get its full path
                string assemblyPath = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
                string modelFilepath = Path.Combine(assemblyPath, HtmlReplacementCodesFileName);

                if (File.Exists(modelFilepath))
                {
                    // Load the XML document
                    XmlDocument doc = new XmlDocument();
                    // With a null resolver, the load does not fetch external DTDs or entities.
                    doc.XmlResolver = null;
                    doc.Load(modelFilepath);

                    // Extract the Entity and Decimal codes 
                    XmlNodeList htmlEntityCodes = doc.GetElementsByTagName("HtmlEntity");
                    // The array is sized to every HtmlEntity element, but only elements with
                    // exactly two children are stored, packed from the front. Trailing slots can
                    // therefore stay unfilled.
                    replacementCodes = new HtmlReplacementCode[htmlEntityCodes.Count];
                    int i = 0;
                    foreach (XmlNode htmlEntityCode in htmlEntityCodes)
                    {
                        if (htmlEntityCode.ChildNodes.Count == 2)
                        {
                            // The first child is the text to search for, and the second is its
                            // replacement.
                            XmlNode xmlCharacterCode = htmlEntityCode.ChildNodes[0];
                            XmlNode xmlDecimalCode = htmlEntityCode.ChildNodes[1];
                            replacementCodes[i].characterCode = xmlCharacterCode.InnerText;
                            replacementCodes[i].decimalCode = xmlDecimalCode.InnerText;
                            i++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies each code in array order with String.Replace, which is ordinal. A later code
        /// therefore also acts on text inserted by an earlier one.
        /// </summary>
        private string FixHtmlTagsForIntellisense(string htmlString)
        {
            // Replace the HTML tags with the replacement codes from the HtmlReplacementCodes.xml file
            foreach (HtmlReplacementCode code in replacementCodes)
            {
               // Entries with no characterCode are passed over.
               if (code.characterCode != null)
               {
                   htmlString = htmlString.Replace(code.characterCode, code.decimalCode);
               }
            }
            return htmlString;
        }

        /// <summary>
        /// Rewrites every occurrence of the tag, with or without attributes or a slash, to startTag
        /// followed by '&gt;'. With "&lt;br", "&lt;BR /&gt;" becomes "&lt;br&gt;". GetHtmlTag
        /// checks the full name, so "&lt;bracket&gt;" is left alone. The loop stops at the first
        /// match that has no '&gt;' after it.
        /// </summary>
        private string HandleBrOrHrTags(string htmlString, string startTag)
        {
            int index = htmlString.IndexOf(startTag, StringComparison.OrdinalIgnoreCase);
            while (index != -1)
            {
                int endIndex = htmlString.IndexOf(HtmlEndTag, index, StringComparison.OrdinalIgnoreCase);
                if (endIndex == -1)
                {
                    break;
                }

                if (string.Compare(GetHtmlTag(htmlString, index + 1), startTag, true) == 0)
                {
                    htmlString = htmlString.Remove(index, (endIndex - index) + 1);
                    htmlString = htmlString.Insert(index, startTag + HtmlEndTag);
                }
                // Searching from index + 1 moves past the tag just rewritten, whose length may
                // differ from the span that was removed.
                index = htmlString.IndexOf(startTag, index + 1, StringComparison.OrdinalIgnoreCase);
            }

            return htmlString;
        }

        #endregion
    }
}
