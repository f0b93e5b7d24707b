// Stand-in for the IDE's text editor model (EnvDTE's TextDocument, TextSelection, EditPoint and
// VirtualPoint): the text of an open document, held in its buffer while it is open and written to
// its file when it is saved, and edited at points given by their offset. Only the members the
// packages call do work; the others throw NotImplementedException.
using System;
using EnvDTE;

namespace VisualStudioHost
{
    /// <summary>
    /// The text of an open document.
    /// </summary>
    public sealed class TextBuffer : TextDocument
    {
        internal TextBuffer(string text)
        {
            Text = text;
        }

        internal string Text { get; set; }

        public TextPoint StartPoint
        {
            get { return new PointModel(this, 0); }
        }

        public TextPoint EndPoint
        {
            get { return new PointModel(this, Text.Length); }
        }

        /// <summary>
        /// Gets the selection: empty, at the start of the text, where a document opens.
        /// </summary>
        public TextSelection Selection
        {
            // Every get returns a new, empty selection anchored at the start of the text, whatever
            // the editor shows; in EnvDTE, TextDocument.Selection reflects the document's current
            // selection in the editor.
            get { return new SelectionModel(this); }
        }

        public Document Parent => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        /// <summary>
        /// This stub throws here, unlike EnvDTE, where TextDocument.CreateEditPoint returns an edit
        /// point at the given point.
        /// </summary>
        public EditPoint CreateEditPoint(TextPoint TextPoint) => throw new NotImplementedException();
        public string Language { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Type => throw new NotImplementedException();
        public int IndentSize => throw new NotImplementedException();
        public int TabSize => throw new NotImplementedException();
        public void ClearBookmarks() => throw new NotImplementedException();
        public bool MarkText(string Pattern, int vsFindOptionsValue) => throw new NotImplementedException();
        public bool ReplacePattern(string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags) => throw new NotImplementedException();
        public bool ReplaceText(string FindText, string ReplaceText, int vsFindOptionsValue) => throw new NotImplementedException();
        public void PrintOut() => throw new NotImplementedException();
    }

    /// <summary>
    /// A point in a document's text, before the character at its offset.
    /// </summary>
    public sealed class PointModel : EditPoint, VirtualPoint
    {
        private readonly TextBuffer _buffer;
        private int _offset;

        internal PointModel(TextBuffer buffer, int offset)
        {
            _buffer = buffer;
            _offset = offset;
        }

        public EditPoint CreateEditPoint()
        {
            return new PointModel(_buffer, _offset);
        }

        /// <summary>
        /// Inserts text at the point, which moves past it.
        /// </summary>
        public void Insert(string Text)
        {
            _buffer.Text = _buffer.Text.Insert(_offset, Text);
            _offset += Text.Length;
        }

        /// <summary>
        /// Gets the text between the point and another point, or a number of characters after it.
        /// </summary>
        public string GetText(object PointOrCount)
        {
            int end = End(PointOrCount);
            return _buffer.Text.Substring(Math.Min(_offset, end), Math.Abs(end - _offset));
        }

        /// <summary>
        /// Deletes the text between the point and another point, or a number of characters after it.
        /// </summary>
        public void Delete(object PointOrCount)
        {
            int end = End(PointOrCount);
            _buffer.Text = _buffer.Text.Remove(Math.Min(_offset, end), Math.Abs(end - _offset));
            _offset = Math.Min(_offset, end);
        }

        private int End(object pointOrCount)
        {
            PointModel point = pointOrCount as PointModel;
            return Math.Min(point != null ? point._offset : _offset + Convert.ToInt32(pointOrCount), _buffer.Text.Length);
        }

        public TextDocument Parent => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public int AbsoluteCharOffset => throw new NotImplementedException();
        public int Line => throw new NotImplementedException();
        public int LineCharOffset => throw new NotImplementedException();
        public int DisplayColumn => throw new NotImplementedException();
        public bool AtEndOfDocument => throw new NotImplementedException();
        public bool AtStartOfDocument => throw new NotImplementedException();
        public bool AtEndOfLine => throw new NotImplementedException();
        public bool AtStartOfLine => throw new NotImplementedException();
        public int LineLength => throw new NotImplementedException();
        public CodeElement get_CodeElement(vsCMElement Scope) => throw new NotImplementedException();
        public bool EqualTo(TextPoint Point) => throw new NotImplementedException();
        public bool LessThan(TextPoint Point) => throw new NotImplementedException();
        public bool GreaterThan(TextPoint Point) => throw new NotImplementedException();
        public bool TryToShow(vsPaneShowHow How, object PointOrCount) => throw new NotImplementedException();
        public void CharLeft(int Count) => throw new NotImplementedException();
        public void CharRight(int Count) => throw new NotImplementedException();
        public void EndOfLine() => throw new NotImplementedException();
        public void StartOfLine() => throw new NotImplementedException();
        public void EndOfDocument() => throw new NotImplementedException();
        public void StartOfDocument() => throw new NotImplementedException();
        public void WordLeft(int Count) => throw new NotImplementedException();
        public void WordRight(int Count) => throw new NotImplementedException();
        public void LineUp(int Count) => throw new NotImplementedException();
        public void LineDown(int Count) => throw new NotImplementedException();
        public void MoveToPoint(TextPoint Point) => throw new NotImplementedException();
        public void MoveToLineAndOffset(int Line, int Offset) => throw new NotImplementedException();
        public void MoveToAbsoluteOffset(int Offset) => throw new NotImplementedException();
        public void SetBookmark() => throw new NotImplementedException();
        public void ClearBookmark() => throw new NotImplementedException();
        public bool NextBookmark() => throw new NotImplementedException();
        public bool PreviousBookmark() => throw new NotImplementedException();
        public void PadToColumn(int Column) => throw new NotImplementedException();
        public void InsertFromFile(string File) => throw new NotImplementedException();
        public string GetLines(int Start, int ExclusiveEnd) => throw new NotImplementedException();
        public void Copy(object PointOrCount, bool Append) => throw new NotImplementedException();
        public void Cut(object PointOrCount, bool Append) => throw new NotImplementedException();
        public void Paste() => throw new NotImplementedException();
        public bool ReadOnly(object PointOrCount) => throw new NotImplementedException();
        public bool FindPattern(string Pattern, int vsFindOptionsValue, ref EditPoint EndPoint, ref TextRanges Tags) => throw new NotImplementedException();
        public bool ReplacePattern(TextPoint Point, string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags) => throw new NotImplementedException();
        public void Indent(TextPoint Point, int Count) => throw new NotImplementedException();
        public void Unindent(TextPoint Point, int Count) => throw new NotImplementedException();
        public void SmartFormat(TextPoint Point) => throw new NotImplementedException();
        public void OutlineSection(object PointOrCount) => throw new NotImplementedException();
        public void ReplaceText(object PointOrCount, string Text, int Flags) => throw new NotImplementedException();
        public void ChangeCase(object PointOrCount, vsCaseOptions How) => throw new NotImplementedException();
        public void DeleteWhitespace(vsWhitespaceOptions Direction) => throw new NotImplementedException();
        public int VirtualCharOffset => throw new NotImplementedException();
        public int VirtualDisplayColumn => throw new NotImplementedException();
    }

    /// <summary>
    /// The selection in a document: empty, at its anchor point.
    /// </summary>
    public sealed class SelectionModel : TextSelection
    {
        private readonly TextBuffer _buffer;

        internal SelectionModel(TextBuffer buffer)
        {
            _buffer = buffer;
        }

        public VirtualPoint AnchorPoint
        {
            // This stub always places the anchor at the start of the text, in a new point on each
            // get; in EnvDTE the anchor is where the current selection begins, so it can be
            // anywhere in the document.
            get { return new PointModel(_buffer, 0); }
        }

        public TextDocument Parent => throw new NotImplementedException();
        public DTE DTE => throw new NotImplementedException();
        public VirtualPoint ActivePoint => throw new NotImplementedException();
        public int AnchorColumn => throw new NotImplementedException();
        public int BottomLine => throw new NotImplementedException();
        public VirtualPoint BottomPoint => throw new NotImplementedException();
        public int CurrentColumn => throw new NotImplementedException();
        public int CurrentLine => throw new NotImplementedException();
        public bool IsEmpty => throw new NotImplementedException();
        public bool IsActiveEndGreater => throw new NotImplementedException();
        public string Text { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int TopLine => throw new NotImplementedException();
        public VirtualPoint TopPoint => throw new NotImplementedException();
        public TextPane TextPane => throw new NotImplementedException();
        public vsSelectionMode Mode { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public TextRanges TextRanges => throw new NotImplementedException();
        public void ChangeCase(vsCaseOptions How) => throw new NotImplementedException();
        public void CharLeft(bool Extend, int Count) => throw new NotImplementedException();
        public void CharRight(bool Extend, int Count) => throw new NotImplementedException();
        public void ClearBookmark() => throw new NotImplementedException();
        public void Collapse() => throw new NotImplementedException();
        public void OutlineSection() => throw new NotImplementedException();
        public void Copy() => throw new NotImplementedException();
        public void Cut() => throw new NotImplementedException();
        public void Paste() => throw new NotImplementedException();
        public void Delete(int Count) => throw new NotImplementedException();
        public void DeleteLeft(int Count) => throw new NotImplementedException();
        public void DeleteWhitespace(vsWhitespaceOptions Direction) => throw new NotImplementedException();
        public void EndOfLine(bool Extend) => throw new NotImplementedException();
        public void StartOfLine(vsStartOfLineOptions Where, bool Extend) => throw new NotImplementedException();
        public void EndOfDocument(bool Extend) => throw new NotImplementedException();
        public void StartOfDocument(bool Extend) => throw new NotImplementedException();
        public bool FindPattern(string Pattern, int vsFindOptionsValue, ref TextRanges Tags) => throw new NotImplementedException();
        public bool ReplacePattern(string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags) => throw new NotImplementedException();
        public bool FindText(string Pattern, int vsFindOptionsValue) => throw new NotImplementedException();
        public bool ReplaceText(string Pattern, string Replace, int vsFindOptionsValue) => throw new NotImplementedException();
        public void GotoLine(int Line, bool Select) => throw new NotImplementedException();
        public void Indent(int Count) => throw new NotImplementedException();
        public void Unindent(int Count) => throw new NotImplementedException();
        public void InsertFromFile(string File) => throw new NotImplementedException();
        public void LineDown(bool Extend, int Count) => throw new NotImplementedException();
        public void LineUp(bool Extend, int Count) => throw new NotImplementedException();
        public void MoveToPoint(TextPoint Point, bool Extend) => throw new NotImplementedException();
        public void MoveToLineAndOffset(int Line, int Offset, bool Extend) => throw new NotImplementedException();
        public void MoveToAbsoluteOffset(int Offset, bool Extend) => throw new NotImplementedException();
        public void NewLine(int Count) => throw new NotImplementedException();
        public void SetBookmark() => throw new NotImplementedException();
        public bool NextBookmark() => throw new NotImplementedException();
        public bool PreviousBookmark() => throw new NotImplementedException();
        public void PadToColumn(int Column) => throw new NotImplementedException();
        public void SmartFormat() => throw new NotImplementedException();
        public void SelectAll() => throw new NotImplementedException();
        public void SelectLine() => throw new NotImplementedException();
        public void SwapAnchor() => throw new NotImplementedException();
        public void Tabify() => throw new NotImplementedException();
        public void Untabify() => throw new NotImplementedException();
        public void WordLeft(bool Extend, int Count) => throw new NotImplementedException();
        public void WordRight(bool Extend, int Count) => throw new NotImplementedException();
        public void Backspace(int Count) => throw new NotImplementedException();
        public void Cancel() => throw new NotImplementedException();
        public void DestructiveInsert(string Text) => throw new NotImplementedException();
        public void MoveTo(int Line, int Column, bool Extend) => throw new NotImplementedException();
        public void MoveToDisplayColumn(int Line, int Column, bool Extend) => throw new NotImplementedException();
        public void PageUp(bool Extend, int Count) => throw new NotImplementedException();
        public void PageDown(bool Extend, int Count) => throw new NotImplementedException();
        public void Insert(string Text, int vsInsertFlagsCollapseToEndValue) => throw new NotImplementedException();
    }
}
