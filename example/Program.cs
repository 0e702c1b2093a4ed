/*
 * Fills placeholders in a .docx template from the command-line arguments (template path, output
 * path, a name and an optional phone), copies the first table onto a new page after it, and saves
 * to the output path.
 */
using System;
using System.IO;
using InteropLibrary.WordEditor;

namespace Example
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var editor = new WordEditor(Path.GetFullPath(args[0]));
            editor.ReplaceAll("{name}", args[2]);
            // A missing fourth argument becomes an empty string, which the default variant swaps
            // for "n/a", as it does any blank value.
            editor.ReplaceAllDefault("{phone}", args.Length > 3 ? args[3] : "", "n/a");
            editor.ReplaceOneCheck("{agree}", true);
            editor.SelectTables(1);
            editor.SelectionCopy();
            editor.InsertPageAtTableEnd();
            editor.SelectionPaste();
            editor.SaveDoc(Path.GetFullPath(args[1]));
            // CloseDoc runs after the save, so a PlatformNotSupportedException from it leaves the
            // output file written.
            try
            {
                editor.CloseDoc();
            }
            catch (PlatformNotSupportedException)
            {
                Console.WriteLine("Saved and closed; the COM release is not supported here.");
            }
        }
    }
}
