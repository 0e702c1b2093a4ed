/*
 * Opens a single Word document in its own Word process, edits it and saves or closes it. OpenDoc
 * sets App and Doc, and every other method reads them, so OpenDoc must succeed first and CloseDoc
 * ends the session. Text edits go through Replace, which always searches from the start of the
 * document. Table edits move App.Selection instead: SelectTables picks a table, and then
 * SelectionCopy, SelectionPaste or InsertPageAtTableEnd act on that selection.
 */
using System;
using System.Linq;
// 导入所需的命名空间
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using Word = Microsoft.Office.Interop.Word;

namespace InteropLibrary.WordEditor
{
    /// <summary>
    /// Each instance starts its own Word process in OpenDoc, which lives until CloseDoc or the next
    /// OpenDoc quits it, so every opened editor must be closed.
    /// </summary>
    public class WordEditor
    {
        //查找字符
        private Microsoft.Office.Interop.Word.Find find = null;
        //引用Word对象
        public Microsoft.Office.Interop.Word.Application App;
        //引用Word文档
        public Microsoft.Office.Interop.Word.Document Doc;
        
        //引用Word中的缺失类
        private object missing = System.Reflection.Missing.Value;
        //查找时要用的对象
        private object oStory = Microsoft.Office.Interop.Word.WdUnits.wdStory;
        /// <summary>
        /// wdMove makes HomeKey collapse the selection at the story start instead of extending it
        /// there.
        /// </summary>
        private object oMove = Microsoft.Office.Interop.Word.WdMovementType.wdMove;

        public WordEditor()
        {

        }

        public WordEditor(string openfile)
        {
            // Opens the document right away, so this instance owns a running Word process from the
            // moment it is built.
            OpenDoc(openfile);
        }

        /// <summary>
        /// 打开Word文档
        /// </summary>
        /// <param name="file"></param>
        public void OpenDoc(string file)
        {
            // A second OpenDoc on the same instance first quits the Word process it started
            // earlier.
            if (App != null)
            {
                App.Quit(ref missing, ref missing, ref missing);
            }
            App = new Microsoft.Office.Interop.Word.Application();
            object oFile = file;
            try
            {
                // The path is boxed into oFile because the interop signature takes every argument
                // by ref object; all other options keep Word's defaults.
                Doc = App.Documents.Open(ref oFile, ref missing, ref missing,
                ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing);
            }
            catch
            {
                // Word quits if the file can't be opened.
                App.Quit(ref missing, ref missing, ref missing);
                // Cleared so that a later OpenDoc does not call Quit on a process that has already
                // ended.
                App = null;
                // Rethrows the original exception to the caller after the cleanup.
                throw;
            }
        }

        /// <summary>
        /// 保存文档
        /// </summary>
        public void SaveDoc()
        {
            Doc.Save();
        }

        /// <summary>
        /// 保存文档到指定文件
        /// </summary>
        /// <param name="file"></param>
        public void SaveDoc(string file)
        {
            object oFile = file;
            // After SaveAs, Doc refers to the new file, so a later SaveDoc() writes there and not
            // to the opened path.
            Doc.SaveAs(ref oFile, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing);
        }

        /// <summary>
        /// 关闭文档
        /// </summary>
        public void CloseDoc()
        {
            // The document is closed before Word quits, and the COM references are released only
            // after both calls, while they are still needed.
            Doc.Close(ref missing,ref missing, ref missing);
            App.Quit(ref missing, ref missing, ref missing);
            Marshal.ReleaseComObject(Doc);
            Marshal.ReleaseComObject(App);
            Doc = null;
            App = null;
            // Forces collection of any runtime wrappers for Word objects that are still alive,
            // such as the cached find.
            GC.Collect();
        }

        /// <summary>
        /// 选中表格
        /// </summary>
        /// <param name="index">表格索引</param>
        public void SelectTables(int index)
        {
            // Word collections are 1-based, so index 1 selects the first table in the document.
            Doc.Tables[index].Select();
        }

        /// <summary>
        /// 选中复制
        /// </summary>
        public void SelectionCopy()
        {
            // Copies through the system clipboard, so anything pasted in between replaces the
            // copied content.
            App.Selection.Copy();
        }

        /// <summary>
        /// 选中粘贴
        /// </summary>
        public void SelectionPaste()
        {
            App.Selection.Paste();
        }

        /// <summary>
        /// 字符替换，替换一个
        /// </summary>
        public void ReplaceOne(string oldValue, string newValue)
        {
            // Because Replace starts at the document start, this changes only the first match in
            // the document.
            Replace(oldValue, newValue, WdReplace.wdReplaceOne);
        }

        /// <summary>
        /// 字符替换，替换所有
        /// </summary>
        public void ReplaceAll(string oldValue, string newValue)
        {
            Replace(oldValue, newValue, WdReplace.wdReplaceAll);
        }

        /// <summary>
        /// 替换字符，用默认值替换
        /// 替换一个
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        public void ReplaceOneDefault(string oldValue, string newValue, string defValue)
        {
            // An empty or whitespace-only newValue falls back to defValue; for example, "  " is
            // replaced with defValue.
            if (newValue.Trim() != "")
            {
                this.ReplaceOne(oldValue, newValue);
            }
            else
            {
                this.ReplaceOne(oldValue, defValue);
            }
        }

        /// <summary>
        /// 替换字符，用默认值替换
        /// 替换所有
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        public void ReplaceAllDefault(string oldValue, string newValue, string defValue)
        {
            if (newValue.Trim() != "")
            {
                this.ReplaceAll(oldValue, newValue);
            }
            else
            {
                this.ReplaceAll(oldValue, defValue);
            }
        }

        /// <summary>
        /// 替换checkbox，替换一个
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="Check"></param>
        public void ReplaceOneCheck(string oldValue, bool Check)
        {
            if (Check)
            {
                // A checked box becomes ■ and an unchecked one becomes □.
                this.ReplaceOne(oldValue, "■");
            }
            else
            {
                this.ReplaceOne(oldValue, "□");
            }
        }

        /// <summary>
        /// 替换checkbox，替换所有
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="Check"></param>
        public void ReplaceAllCheck(string oldValue, bool Check)
        {
            if (Check)
            {
                this.ReplaceAll(oldValue, "■");
            }
            else
            {
                this.ReplaceAll(oldValue, "□");
            }
        }

        /// <summary>
        /// 替换操作
        /// </summary>
        /// <param name="oldValue">原字符</param>
        /// <param name="newValue">新字符</param>
        /// <param name="wdReplace">替换类型</param>
        private void Replace(string oldValue, string newValue, object wdReplace)
        {      
            // Moves to the document start, so the search does not depend on where earlier calls
            // left the selection.
            App.Selection.HomeKey(ref oStory, ref oMove);
            find = App.Selection.Find;
            //清除相关属性
            find.ClearFormatting();
            // Clears formatting criteria left by an earlier search, so only the text decides what
            // matches.
            find.Replacement.ClearFormatting();
            //设置要查找的内容
            find.Text = oldValue;
            //替换文本
            find.Replacement.Text = newValue;
            // wdReplace is passed as the Replace argument of Execute. If there is no match,
            // nothing changes and no error is raised.
            find.Execute(ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing,
                ref wdReplace, ref missing, ref missing, ref missing, ref missing);
        }

        /// <summary>
        /// 表格后插入「分页符」
        /// 即已经选中表格，直接执行此方法即可
        /// </summary>
        public void InsertPageAtTableEnd()
        {
            // Expects a table to be selected already. Moving to the end of the row and then to the
            // next line puts the cursor just after the table, where the page break is inserted.
            object oUnit = Microsoft.Office.Interop.Word.WdUnits.wdRow;
            App.Selection.EndKey(ref oUnit, ref missing);
            App.Selection.GoToNext(Word.WdGoToItem.wdGoToLine);
            object oBreak = Word.WdBreakType.wdPageBreak;
            this.App.Selection.InsertBreak(ref oBreak);
        }
    }
}
