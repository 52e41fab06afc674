using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZENLEREX.Client.Gy;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Client.Gy.Tests
{
    /// <summary>
    /// Drives the program as a user does: a server on a copy of its data per test, the toolbar,
    /// keys, typing into the grid, and answers to the modal windows a job opens.
    /// </summary>
    public static class Driver
    {
        /// <summary>
        /// The copy of the server's data file that the last NewServer works on.
        /// </summary>
        public static string DataFile { get; private set; }

        public static void NewServer()
        {
            DataFile = Path.GetTempFileName();
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Driver).Assembly.Location), "ZENLEREXData.xml"), DataFile, true);
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(DataFile);
        }

        public static Gy_KjrlbListEdit Start()
        {
            NewServer();
            Gy_KjrlbListEdit form = new Gy_KjrlbListEdit();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static GridInput Grid(Form form)
        {
            return (GridInput)CommonFunction.FindControl(form, "gridInputAddRow");
        }

        public static void Click(Gy_KjrlbListEdit form, string sTag)
        {
            ToolBarButton button = form.toolBarBase.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == sTag);
            Raise(form.toolBarBase, "OnButtonClick", new ToolBarButtonClickEventArgs(button));
        }

        public static void Raise(object target, string sMethod, object args)
        {
            target.GetType().GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null).Invoke(target, new[] { args });
        }

        public static void Type(GridInput grid, int row, string sColumnName, string sText)
        {
            grid.CurrentCell = ((DataGridView)grid).Rows[row - grid.Rows.Fixed].Cells[sColumnName];
            grid.BeginEdit(true);
            grid.EditingControl.Text = sText;
            grid.EndEdit();
        }

        /// <summary>
        /// The accounting periods in the server's data file.
        /// </summary>
        public static DataRow[] Saved()
        {
            DataSet data = new DataSet();
            data.ReadXml(DataFile);
            return data.Tables["Kjrlb"].Select();
        }

        /// <summary>
        /// Runs the action; each modal window it opens gets the next answer: a message box a
        /// DialogResult (OK when none is next), another window an Action (closed when none is
        /// next). Returns the texts of the message boxes.
        /// </summary>
        public static List<string> Run(Action action, params object[] answers)
        {
            List<string> messages = new List<string>();
            Queue<object> queue = new Queue<object>(answers);
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (modal == null)
                    return;
                FieldInfo text = modal.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(modal));
                    modal.DialogResult = queue.Count > 0 && queue.Peek() is DialogResult ? (DialogResult)queue.Dequeue() : DialogResult.OK;
                }
                else if (queue.Count > 0 && queue.Peek() is Action<Form>)
                {
                    // Ticks wait for the last one to end: the window is answered after this one.
                    Action<Form> answer = (Action<Form>)queue.Dequeue();
                    modal.BeginInvoke((MethodInvoker)delegate { answer(modal); });
                }
                else if (queue.Count == 0)
                    modal.Close();
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return messages;
        }
    }
}
