// A plain stand-in for Microsoft Word and its interop assembly, which can't be had here: only the
// members that src/WordEditor.cs calls, editing real .docx files through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdUnits { wdStory = 6, wdRow = 10 }

    public enum WdMovementType { wdMove = 0 }

    public enum WdReplace { wdReplaceOne = 1, wdReplaceAll = 2 }

    public enum WdGoToItem { wdGoToLine = 3 }

    public enum WdBreakType { wdPageBreak = 7 }

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; }

        public Selection Selection { get; } = new Selection();

        internal readonly List<Document> Opened = new List<Document>();

        public void Quit(ref object save, ref object format, ref object route)
        {
            foreach (Document doc in Opened.ToList())
            {
                doc.Close(ref save, ref format, ref route);
            }
        }
    }

    public class Documents
    {
        private readonly Application app;

        internal Documents(Application app)
        {
            this.app = app;
        }

        /// <summary>
        /// Reads the file into memory and makes it the document of the selection, cursor at its start.
        /// </summary>
        public Document Open(ref object file, ref object o2, ref object o3, ref object o4,
            ref object o5, ref object o6, ref object o7, ref object o8, ref object o9,
            ref object o10, ref object o11, ref object o12, ref object o13, ref object o14,
            ref object o15, ref object o16)
        {
            var doc = new Document(app, (string)file);
            app.Opened.Add(doc);
            app.Selection.Doc = doc;
            app.Selection.Start = app.Selection.End = 0;
            return doc;
        }
    }

    public class Document
    {
        private readonly Application app;
        private readonly WordprocessingDocument package;
        private string path;

        internal Document(Application app, string path)
        {
            this.app = app;
            this.path = path;
            byte[] bytes = File.ReadAllBytes(path);
            var stream = new MemoryStream();
            stream.Write(bytes, 0, bytes.Length);
            package = WordprocessingDocument.Open(stream, true);
        }

        internal W.Body Body => package.MainDocumentPart.Document.Body;

        public Tables Tables => new Tables(this);

        /// <summary>
        /// The body's top-level paragraphs and tables, the blocks that a selection spans.
        /// </summary>
        internal List<OpenXmlElement> Blocks()
        {
            return Body.Elements().Where(e => e is W.Paragraph || e is W.Table).ToList();
        }

        internal void SelectBlock(OpenXmlElement block)
        {
            app.Selection.Start = Blocks().IndexOf(block);
            app.Selection.End = app.Selection.Start + 1;
        }

        public void Save()
        {
            package.Clone(path).Dispose();
        }

        public void SaveAs(ref object file, ref object o2, ref object o3, ref object o4,
            ref object o5, ref object o6, ref object o7, ref object o8, ref object o9,
            ref object o10, ref object o11, ref object o12, ref object o13, ref object o14,
            ref object o15, ref object o16)
        {
            path = (string)file;
            Save();
        }

        /// <summary>
        /// Closes without saving: nobody can answer a save prompt here.
        /// </summary>
        public void Close(ref object save, ref object format, ref object route)
        {
            package.Dispose();
            app.Opened.Remove(this);
        }
    }

    public class Tables
    {
        private readonly Document doc;

        internal Tables(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Numbered from 1: 0 or past the count throws.
        /// </summary>
        public Table this[int index] => new Table(doc, doc.Body.Elements<W.Table>().ElementAt(index - 1));
    }

    public class Table
    {
        private readonly Document doc;
        private readonly W.Table element;

        internal Table(Document doc, W.Table element)
        {
            this.doc = doc;
            this.element = element;
        }

        public void Select()
        {
            doc.SelectBlock(element);
        }
    }

    /// <summary>
    /// The blocks from Start up to End; when both are equal, a cursor at the start of block Start.
    /// </summary>
    public class Selection
    {
        /// <summary>
        /// One clipboard for all applications, as Windows has one.
        /// </summary>
        private static List<OpenXmlElement> clipboard = new List<OpenXmlElement>();

        internal Document Doc;
        internal int Start;
        internal int End;

        public Find Find => new Find(this);

        public void HomeKey(ref object unit, ref object extend)
        {
            Start = End = 0;
        }

        /// <summary>
        /// Collapses into the last selected block (of a selected table: its last row).
        /// </summary>
        public void EndKey(ref object unit, ref object extend)
        {
            Start = End = End - 1;
        }

        /// <summary>
        /// Moves to the start of the block after the one the cursor is in.
        /// </summary>
        public void GoToNext(WdGoToItem what)
        {
            Start = End = Start + 1;
        }

        /// <summary>
        /// Puts a paragraph holding a page break (wdPageBreak, the only type passed) in at the cursor.
        /// </summary>
        public void InsertBreak(ref object type)
        {
            Put(new OpenXmlElement[] { new W.Paragraph(new W.Run(new W.Break { Type = W.BreakValues.Page })) });
        }

        public void Copy()
        {
            clipboard = Doc.Blocks().Skip(Start).Take(End - Start).Select(e => e.CloneNode(true)).ToList();
        }

        public void Paste()
        {
            Put(clipboard.Select(e => e.CloneNode(true)).ToList());
        }

        /// <summary>
        /// Replaces the selected blocks with the given ones and leaves the cursor after them.
        /// </summary>
        private void Put(IList<OpenXmlElement> blocks)
        {
            List<OpenXmlElement> all = Doc.Blocks();
            OpenXmlElement next = End < all.Count ? all[End] : Doc.Body.GetFirstChild<W.SectionProperties>();
            for (int i = Start; i < End; i++)
            {
                all[i].Remove();
            }
            foreach (OpenXmlElement block in blocks)
            {
                Doc.Body.InsertBefore(block, next);
            }
            Start = End = Start + blocks.Count;
        }
    }

    public class Find
    {
        private readonly Selection selection;

        internal Find(Selection selection)
        {
            this.selection = selection;
        }

        public string Text { get; set; }

        public Replacement Replacement { get; } = new Replacement();

        public void ClearFormatting()
        {
        }

        /// <summary>
        /// Replaces the first match at or after the selection, or with wdReplaceAll every one from
        /// there on, in paragraphs and table cells, matched literally within one run of text.
        /// </summary>
        public void Execute(ref object o1, ref object o2, ref object o3, ref object o4,
            ref object o5, ref object o6, ref object o7, ref object o8, ref object o9,
            ref object o10, ref object replace, ref object o12, ref object o13, ref object o14,
            ref object o15)
        {
            bool all = (WdReplace)replace == WdReplace.wdReplaceAll;
            foreach (W.Text run in selection.Doc.Blocks().Skip(selection.Start).SelectMany(b => b.Descendants<W.Text>()))
            {
                int at = run.Text.IndexOf(Text, StringComparison.Ordinal);
                if (at < 0)
                {
                    continue;
                }
                if (all)
                {
                    run.Text = run.Text.Replace(Text, Replacement.Text);
                }
                else
                {
                    run.Text = run.Text.Remove(at, Text.Length).Insert(at, Replacement.Text);
                    return;
                }
            }
        }
    }

    public class Replacement
    {
        public string Text { get; set; }

        public void ClearFormatting()
        {
        }
    }
}
