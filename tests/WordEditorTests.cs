/*
 * Builds small .docx files with the OpenXml SDK in the temp folder and runs WordEditor over them.
 * Each test then reopens a saved file and checks the text and kinds of its top-level body blocks.
 * A template holds only paragraphs and one-cell tables.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace InteropLibrary.WordEditor.Tests
{
    public class WordEditorTests
    {
        /// <summary>
        /// One run holds the whole text, so a placeholder lies inside a single Text element, where
        /// Find can match it.
        /// </summary>
        private static Paragraph P(string text)
        {
            return new Paragraph(new Run(new Text(text)));
        }

        private static Table T(string text)
        {
            return new Table(new TableRow(new TableCell(P(text))));
        }

        /// <summary>
        /// Writes a new .docx with these blocks in its body and returns its path.
        /// </summary>
        private static string Make(params OpenXmlElement[] blocks)
        {
            // A fresh GUID name keeps tests from sharing or overwriting each other's files.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".docx");
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                doc.AddMainDocumentPart().Document = new Document(new Body(blocks));
            }
            return path;
        }

        private static OpenXmlElement[] Blocks(string path)
        {
            using (var doc = WordprocessingDocument.Open(path, false))
            {
                // The clones stay readable after the read-only package is disposed at the end of
                // the using block.
                return doc.MainDocumentPart.Document.Body.Elements().Select(e => e.CloneNode(true)).ToArray();
            }
        }

        /// <summary>
        /// InnerText joins all text under a block, so a one-cell table yields its cell text, such
        /// as "cell".
        /// </summary>
        private static string[] Texts(string path)
        {
            return Blocks(path).Select(b => b.InnerText).ToArray();
        }

        [Fact]
        public void ReplaceAllChangesParagraphsAndCellsInTheSavedCopyOnly()
        {
            string template = Make(P("{name} and {name}"), T("{name}"));
            string output = template + ".docx";
            // The document is read into memory, so the template file changes only if it is saved
            // to its own path.
            var editor = new WordEditor(template);
            editor.ReplaceAll("{name}", "Ann");
            editor.SaveDoc(output);
            Assert.Equal(new[] { "Ann and Ann", "Ann" }, Texts(output));
            Assert.Equal(new[] { "{name} and {name}", "{name}" }, Texts(template));
        }

        [Fact]
        public void ReplaceOneChangesTheFirstMatchFromTheTopWhateverIsSelected()
        {
            string template = Make(P("{x}"), T("{x}"), P("{x}"));
            var editor = new WordEditor(template);
            editor.SelectTables(1);
            // The table is selected, yet the first paragraph changes, so the search starts at the
            // top of the document.
            editor.ReplaceOne("{x}", "1");
            // SaveDoc without a path writes back to the template file.
            editor.SaveDoc();
            Assert.Equal(new[] { "1", "{x}", "{x}" }, Texts(template));
        }

        [Fact]
        public void DefaultReplacesABlankValueWithTheDefault()
        {
            string template = Make(P("{a}"), P("{b}"), P("{c} {c}"), P("{d} {d}"));
            var editor = new WordEditor(template);
            // Whitespace alone counts as blank: "  " gives "def", while "b" is kept.
            editor.ReplaceOneDefault("{a}", "  ", "def");
            editor.ReplaceOneDefault("{b}", "b", "def");
            editor.ReplaceAllDefault("{c}", " ", "def");
            editor.ReplaceAllDefault("{d}", "d", "def");
            editor.SaveDoc();
            Assert.Equal(new[] { "def", "b", "def def", "d d" }, Texts(template));
        }

        [Fact]
        public void CheckTicksTrueAndClearsFalse()
        {
            string template = Make(P("{a}{a}"), P("{b}"), P("{c} {c}"), P("{d} {d}"));
            var editor = new WordEditor(template);
            // Only the first of the two adjacent placeholders is ticked, giving "■{a}".
            editor.ReplaceOneCheck("{a}", true);
            editor.ReplaceOneCheck("{b}", false);
            editor.ReplaceAllCheck("{c}", true);
            editor.ReplaceAllCheck("{d}", false);
            editor.SaveDoc();
            Assert.Equal(new[] { "■{a}", "□", "■ ■", "□ □" }, Texts(template));
        }

        [Fact]
        public void CopiedTablePastesAfterAPageBreakBehindTheSelectedTable()
        {
            // Expected order after the steps: "before", the table, an empty paragraph holding the
            // page break, the pasted copy, "after".
            string template = Make(P("before"), T("cell"), P("after"));
            var editor = new WordEditor(template);
            editor.SelectTables(1);
            editor.SelectionCopy();
            editor.InsertPageAtTableEnd();
            editor.SelectionPaste();
            editor.SaveDoc();
            OpenXmlElement[] blocks = Blocks(template);
            Assert.Equal(new[] { "before", "cell", "", "cell", "after" }, blocks.Select(b => b.InnerText));
            Assert.IsType<Table>(blocks[1]);
            Assert.Equal(BreakValues.Page, blocks[2].Descendants<Break>().Single().Type.Value);
            Assert.IsType<Table>(blocks[3]);
            // Tables are numbered from 1, so index 0 throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => editor.SelectTables(0));
        }

        [Fact]
        public void OpenDocAndCloseDocQuitWordBeforeTheComReleaseThrows()
        {
            string template = Make(P("{x}"));
            var editor = new WordEditor(template);
            var first = editor.Doc;
            // Opening again disposes the first document, so its Save throws
            // ObjectDisposedException.
            editor.OpenDoc(template);
            Assert.Throws<ObjectDisposedException>(() => first.Save());
            editor.ReplaceAll("{x}", "changed");
            // CloseDoc closes without saving, so "changed" never reaches the file. The editor's
            // document is disposed, as the next assertion shows.
            Assert.Throws<PlatformNotSupportedException>(() => editor.CloseDoc());
            Assert.Throws<ObjectDisposedException>(() => editor.SaveDoc());
            Assert.Equal(new[] { "{x}" }, Texts(template));
            // Opening a missing file throws FileNotFoundException, and App is null afterwards.
            Assert.Throws<FileNotFoundException>(() => editor.OpenDoc(template + ".none"));
            Assert.Null(editor.App);
        }
    }
}
