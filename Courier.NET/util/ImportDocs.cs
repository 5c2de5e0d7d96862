/*
 * A window for bringing in report files, with two steps. "Добавить файлы…" reads the header of
 * each chosen file and lists its values, and "Импортировать" inserts one DOCS row per readable
 * file, holding its values and its whole content as bytes. Each list item carries the state
 * between the two steps: Text holds the file name, Name the full path, and Tag the header reader.
 * A file whose header failed shows the error text and is skipped on import.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Windows.Forms;
using com.rennefen.mns.formatchecker;
using com.rennefen.mns.xmlchecker;
using Courier.NET.engine;
using Courier.NET.GUI;

namespace Courier.NET.util
{
    /// <summary>
    /// Brings report files into the program: each file's header is read and listed, and the files
    /// read without error are stored in the DOCS table.
    /// </summary>
    public class ImportDocs : Form
    {
        ListView docsList = new ListView();
        /// <summary>
        /// One cache is shared by all readers. Building it reads formats.txt, so a missing file
        /// makes this window's constructor throw.
        /// </summary>
        MNSFormatCache formatCache = new MNSFormatCache();
        /// <summary>
        /// Read during construction, so the engine and the main window must already exist.
        /// </summary>
        CourierGUI gui = CourierEngine.Instance.getGUI();

        public ImportDocs()
        {
            Text = "Импорт документов";
            ClientSize = new System.Drawing.Size(760, 360);
            docsList.Name = "docsList";
            docsList.View = View.Details;
            docsList.SetBounds(10, 10, 740, 300);
            docsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // The column order matches the sub-items added in addFiles: the file name, then the
            // six header values.
            foreach (string column in new[] { "Файл", "КНД", "ИНН", "КПП", "Период", "Год", "Корр." })
                docsList.Columns.Add(column, 90);
            docsList.Columns[0].Width = 200;
            Controls.Add(docsList);
            addButton("addBtn", "Добавить файлы…", 10, delegate { addFiles(); });
            addButton("importBtn", "Импортировать", 140, delegate { importFiles(); });
            // Only the close button is anchored bottom-right, so it follows the window's corner on
            // resize; the other buttons stay at the bottom left.
            addButton("closeBtn", "Закрыть", 630, delegate { Close(); }).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        Button addButton(string name, string text, int left, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            // All buttons share one row at y 320, just below the list, which ends at 310.
            button.SetBounds(left, 320, 120, 28);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Reads the header of each chosen file with a reader of its own, kept for the import; a file
        /// that fails shows the reader's message and keeps no reader.
        /// </summary>
        void addFiles()
        {
            string[] files = gui.showOpenFilesDlg("Выберите файлы отчетности", "XML-файлы|*.xml");
            // null means the dialog was cancelled, so the list is left as it was.
            if (files == null) return;
            foreach (string file in files)
            {
                MNSXMLHeaderReader reader = new MNSXMLHeaderReader(formatCache);
                ListViewItem item = new ListViewItem(Path.GetFileName(file));
                // Text shows only the file name, so the full path is kept in Name; importFiles
                // reads the content from it.
                item.Name = file;
                if (reader.parseHeaders(new java.io.File(file)))
                {
                    item.Tag = reader;
                    // AddRange skips nulls, so a value the file lacks is listed as "" to keep its column.
                    item.SubItems.AddRange(Array.ConvertAll(new[] { reader.getKnd(), reader.getTaxpayerINN(), reader.getTaxpayerKPP(),
                        reader.getPeriodCode(), reader.getPeriodYear(), reader.getCorrNum() }, value => value ?? ""));
                }
                else
                    item.SubItems.Add(reader.getErrorMsg());
                // Nothing checks for repeats, so a file added twice is listed twice and imported
                // twice.
                docsList.Items.Add(item);
            }
        }

        void importFiles()
        {
            // Declared outside the try so the error message can report how many rows were
            // inserted. Each INSERT runs on its own, so rows inserted before a failure remain.
            int count = 0;
            try
            {
                foreach (ListViewItem item in docsList.Items)
                {
                    MNSXMLHeaderReader reader = item.Tag as MNSXMLHeaderReader;
                    // Items whose header failed have no reader and are skipped.
                    if (reader == null) continue;
                    // getDBConnection opens the connection when needed. With SQL Server Compact it
                    // also creates the database on first use.
                    DbCommand cmd = CourierEngine.Instance.getDBAdapter().createCommand(CourierEngine.Instance.getDBConnection(),
                        "INSERT INTO DOCS (FILE_NAME, KND, INN, KPP, PERIOD_CODE, PERIOD_YEAR, CORR_NUM, CONTENT) " +
                        "VALUES (@FILE_NAME, @KND, @INN, @KPP, @PERIOD_CODE, @PERIOD_YEAR, @CORR_NUM, @CONTENT)");
                    // These values and the names below correspond by position.
                    object[] values = { item.Text, reader.getKnd(), reader.getTaxpayerINN(), reader.getTaxpayerKPP(),
                        reader.getPeriodCode(), reader.getPeriodYear(), reader.getCorrNum(), File.ReadAllBytes(item.Name) };
                    string[] names = { "@FILE_NAME", "@KND", "@INN", "@KPP", "@PERIOD_CODE", "@PERIOD_YEAR", "@CORR_NUM", "@CONTENT" };
                    for (int i = 0; i < names.Length; i++)
                    {
                        DbParameter parameter = cmd.CreateParameter();
                        parameter.ParameterName = names[i];
                        // A header value the file lacks is sent as DBNull.Value, which ADO.NET
                        // uses for SQL NULL.
                        parameter.Value = values[i] ?? (object)DBNull.Value;
                        cmd.Parameters.Add(parameter);
                    }
                    // Items stay in the list after import, so clicking "Импортировать" again
                    // inserts them all again.
                    cmd.ExecuteNonQuery();
                    count++;
                }
                // Shown only when every item with a reader was inserted.
                gui.showMessage("Импортировано документов: " + count);
            }
            catch (Exception ex)
            {
                gui.showErrorMessage("Ошибка импорта документов (импортировано: " + count + ")", ex);
            }
        }
    }
}
