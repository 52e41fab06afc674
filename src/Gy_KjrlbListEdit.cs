/*
 * Edits a grid of records, keyed by the KjrlbID column, for the company and type chosen in two
 * combo boxes, and sends each change straight to a web service. On load the form sets its server
 * object codes and style code, lets the base form build its input controls, finds the two combo
 * boxes and runs QueryOperation. QueryOperation binds the returned table and locks every row whose
 * UFlag is true. Leaving an edited row calls SaveRow, which inserts or updates depending on
 * whether the key cell is empty. Each web service call here builds its request with CreatInDataSet
 * plus named tables, and on failure shows the first Message of the reply's Exception table.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Gy
{
    /// <summary>
    /// Form that lists and edits records for one company and type at a time, saving row by row
    /// through server objects named in its properties.
    /// </summary>
    public class Gy_KjrlbListEdit : FrmBaseInput
    {
        /// <summary>
        /// Supplies the toolbar icons; each button picks its image by ImageIndex.
        /// </summary>
        public ImageList imageListBase;
        public ToolBar toolBarBase;
        private ToolBarButton PrintSetButton;
        private ToolBarButton PrintButton;
        private ToolBarButton PrintViewButton;
        private ToolBarButton toolBarButton;
        private ToolBarButton CreateButton;
        private ToolBarButton DelButton;
        private ToolBarButton toolBarButton2;
        private ToolBarButton SysHelpButton;
        private ToolBarButton ExitButton;
        /// <summary>
        /// Not created in InitializeComponent; the Load handler finds it by the name CompanyID
        /// after the base form builds its input controls.
        /// </summary>
        private ZENLEREX.Win.UserControl.InputComboBox _CompanyID;

        private Panel panel1;
        private ZENLEREX.Win.UserControl.GridInput gridInputAddRow;
        /// <summary>
        /// Found by the name KjrlType in the Load handler, like _CompanyID; its Value is sent with
        /// every query, insert and update.
        /// </summary>
        private ZENLEREX.Win.UserControl.InputComboBox _KjrlType;
        private System.ComponentModel.IContainer components = null;

        public Gy_KjrlbListEdit()
        {
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the toolbar, header panel and grid, and wires the grid's edit and double-click
        /// events plus the form's Load, combo-change and KeyDown events. Layout is suspended while
        /// properties are set and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {   
            components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Gy_KjrlbListEdit));
            this.imageListBase = new System.Windows.Forms.ImageList(this.components);
            this.toolBarBase = new System.Windows.Forms.ToolBar();
            this.PrintSetButton = new System.Windows.Forms.ToolBarButton();
            this.PrintButton = new System.Windows.Forms.ToolBarButton();
            this.PrintViewButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton = new System.Windows.Forms.ToolBarButton();
            this.CreateButton = new System.Windows.Forms.ToolBarButton();
            this.DelButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gridInputAddRow = new ZENLEREX.Win.UserControl.GridInput();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).BeginInit();
            this.SuspendLayout();
            // 
            // imageListBase
            // 
            this.imageListBase.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListBase.ImageSize = new System.Drawing.Size(20, 20);
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.imageListBase.TransparentColor = System.Drawing.Color.FromArgb(((System.Byte)(213)), ((System.Byte)(221)), ((System.Byte)(231)));
            // 
            // toolBarBase
            // 
            this.toolBarBase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right));
            this.toolBarBase.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBarBase.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(243)));
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.PrintSetButton,
            this.PrintButton,
            this.PrintViewButton,
            this.toolBarButton,
            this.CreateButton,
            this.DelButton,
            this.toolBarButton2,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.ButtonSize = new System.Drawing.Size(37, 39);
            this.toolBarBase.Divider = false;
            this.toolBarBase.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBarBase.DropDownArrows = true;
            this.toolBarBase.ImageList = this.imageListBase;
            this.toolBarBase.Location = new System.Drawing.Point(10, 1);
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.ShowToolTips = true;
            this.toolBarBase.Size = new System.Drawing.Size(667, 43);
            this.toolBarBase.TabIndex = 13;
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            // 
            // PrintSetButton
            // 
            this.PrintSetButton.ImageIndex = 1;
            this.PrintSetButton.Tag = "PrintSetButton";
            this.PrintSetButton.Text = "设置";
            this.PrintSetButton.ToolTipText = "打印设置";
            // 
            // PrintButton
            // 
            this.PrintButton.ImageIndex = 0;
            this.PrintButton.Tag = "PrintButton";
            this.PrintButton.Text = "打印";
            this.PrintButton.ToolTipText = "打印当前表格内容";
            // 
            // PrintViewButton
            // 
            this.PrintViewButton.ImageIndex = 2;
            this.PrintViewButton.Tag = "PrintViewButton";
            this.PrintViewButton.Text = "预览";
            this.PrintViewButton.ToolTipText = "打印预览";
            // 
            // toolBarButton
            // 
            this.toolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // CreateButton
            // 
            this.CreateButton.ImageIndex = 13;
            this.CreateButton.Tag = "CreateButton";
            this.CreateButton.Text = "生成";
            // 
            // DelButton
            // 
            this.DelButton.ImageIndex = 12;
            this.DelButton.Tag = "DelButton";
            this.DelButton.Text = "删行";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(243)));
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.toolBarBase);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(666, 42);
            this.panel1.TabIndex = 13;
            // 
            // gridInputAddRow
            // 
            this.gridInputAddRow.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Spill;
            this.gridInputAddRow.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.gridInputAddRow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right));
            this.gridInputAddRow.CellButtonImage = ((System.Drawing.Image)(resources.GetObject("gridInputAddRow.CellButtonImage")));
            this.gridInputAddRow.Colmns = null;
            this.gridInputAddRow.ColumnInfo = "5,1,0,0,0,75,Columns:";
            this.gridInputAddRow.CopyOperation = false;
            this.gridInputAddRow.DataRows = 8;
            this.gridInputAddRow.DataTableName = "";
            this.gridInputAddRow.FixedRowHeigth = 21;
            this.gridInputAddRow.GridDataSource = null;
            this.gridInputAddRow.GridStylesCode = "";
            this.gridInputAddRow.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.gridInputAddRow.Location = new System.Drawing.Point(0, 80);
            this.gridInputAddRow.Name = "gridInputAddRow";
            this.gridInputAddRow.OperationState = 0;
            this.gridInputAddRow.Print = false;
            this.gridInputAddRow.ReferenceDataOperation = false;
            this.gridInputAddRow.Resume = true;
            this.gridInputAddRow.ReturnData = true;
            this.gridInputAddRow.RowHeigth = 21;
            this.gridInputAddRow.Rows.Count = 9;
            this.gridInputAddRow.Rows.DefaultSize = 18;
            this.gridInputAddRow.SelectColumnName = "";
            this.gridInputAddRow.ShowDelete = false;
            this.gridInputAddRow.ShowErrMessage = false;
            this.gridInputAddRow.ShowFixedRowInput = false;
            this.gridInputAddRow.ShowInsert = false;
            this.gridInputAddRow.ShowSelectColumn = false;
            this.gridInputAddRow.ShowSumGrid = false;
            this.gridInputAddRow.Size = new System.Drawing.Size(664, 344);
            this.gridInputAddRow.StyleInfo = "Normal{Font:宋体, 9pt;}\tAlternate{}\tFixed{BackColor:Control;ForeColor:ControlText;Border:Flat,1,ControlDark,Both;}\tHighlight{BackColor:Highlight;ForeColor:HighlightText;}\tFocus{}\tEditor{}\tSearch{BackColor:Highlight;ForeColor:HighlightText;}\tFrozen{BackColor:Beige;}\tNewRow{}\tEmptyArea{BackColor:AppWorkspace;Border:Flat,1,ControlDarkDark,Both;}\tSelectedColumnHeader{}\tSelectedRowHeader{}\tGrandTotal{BackColor:Black;ForeColor:White;}\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:White;}\t";
            this.gridInputAddRow.StylesData = null;
            this.gridInputAddRow.StylesDataColmns = null;
            this.gridInputAddRow.StylesDatas = null;
            this.gridInputAddRow.SumGridBackColor = System.Drawing.Color.Empty;
            this.gridInputAddRow.SumLabel = "";
            this.gridInputAddRow.TabIndex = 16;
            this.gridInputAddRow.CellEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.gridInputAddRow_CellEditChange);
            this.gridInputAddRow.DoubleClick += new System.EventHandler(this.gridInputAddRow_DoubleClick);
            this.gridInputAddRow.RowEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.gridInputAddRow_RowEditChange);
            // 
            // Gy_KjrlbListEdit
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(234)), ((System.Byte)(236)), ((System.Byte)(243)));
            this.ClientSize = new System.Drawing.Size(666, 429);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.gridInputAddRow);
            this.Name = "Gy_KjrlbListEdit";
            this.StateExplain = false;
            this.Load += new System.EventHandler(this.Gy_KjrlbListEdit_Load);
            this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Gy_KjrlbListEdit_InputComboBoxSelectedIndexChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Gy_KjrlbListEdit_KeyDown);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridInputAddRow)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region 以下代码由程序生成或代码生成器添加

        #region  Windows 窗体设计器支持所必需的

        private string _InputControlsStylesCode = string.Empty;
        [Category("新增"), Description("控件组外观编码")]
        public string InputControlsStylesCode
        {
            set
            {
                _InputControlsStylesCode = value;
            }
            get
            {
                return _InputControlsStylesCode;
            }
        }

        /// <summary>
        /// Name of the grid column that holds each record's server key; an empty cell in it marks a
        /// row not yet inserted.
        /// </summary>
        private string _OperationColumnID = string.Empty;


        [Category("新增"), Description("操作表唯一ID标识,要求网格列ID与表中ID名称相同")]
        public string OperationColumnID
        {
            set
            {
                _OperationColumnID = value;
            }
            get
            {
                return _OperationColumnID;
            }
        }


        private string _QueryConditionCode = string.Empty;
        [Category("新增"), Description("查询条件代码")]
        public string QueryConditionCode
        {
            set
            {
                _QueryConditionCode = value;
            }
            get
            {
                return _QueryConditionCode;
            }
        }
        private string _QueryConditionName = string.Empty;
        [Category("新增"), Description("查询条件名称")]
        public string QueryConditionName
        {
            set
            {
                _QueryConditionName = value;
            }
            get
            {
                return _QueryConditionName;
            }
        }
        private string _QueryConditionCodeText = string.Empty;
        /// <summary>
        /// 查询条件内容
        /// </summary>
        [Category("新增"), Description("查询条件代码内容")]
        public string QueryConditionCodeText
        {
            set
            {
                _QueryConditionCodeText = value;
            }
            get
            {
                return _QueryConditionCodeText;
            }
        }
        private string _QueryConditionNameText = string.Empty;
        /// <summary>
        /// 查询条件内容
        /// </summary>
        [Category("新增"), Description("查询条件名称内容")]
        public string QueryConditionNameText
        {
            set
            {
                _QueryConditionNameText = value;
            }
            get
            {
                return _QueryConditionNameText;
            }
        }

        /// <summary>
        /// Server object that returns the rows for the current company and type; set in the Load
        /// handler.
        /// </summary>
        private string _ServerQueryOperationObjectCode = string.Empty;
        /// <summary>
        /// 在Server端进行查询操作的对象代码
        /// </summary>
        [Category("新增"), Description("Server端进行查询操作的对象代码")]
        public string ServerQueryOperationObjectCode
        {
            set
            {
                _ServerQueryOperationObjectCode = value;
            }
            get
            {
                return _ServerQueryOperationObjectCode;
            }

        }
        /// <summary>
        /// Server object used by SaveRow when the row's key cell is empty.
        /// </summary>
        private string _ServerInsertOperationObjectCode = string.Empty;
        /// <summary>
        /// 在Server端进行插入操作的对象代码
        /// </summary>
        [Category("新增"), Description("Server端进行插入操作的对象代码")]
        public string ServerInsertOperationObjectCode
        {
            set
            {
                _ServerInsertOperationObjectCode = value;
            }
            get
            {
                return _ServerInsertOperationObjectCode;
            }

        }
        /// <summary>
        /// Server object used by SaveRow when the row already has a key.
        /// </summary>
        private string _ServerUpdateOperationObjectCode = string.Empty;
        /// <summary>
        /// 在Server端进行修改操作的对象代码
        /// </summary>
        [Category("新增"), Description("Server端进行修改操作的对象代码")]
        public string ServerUpdateOperationObjectCode
        {
            set
            {
                _ServerUpdateOperationObjectCode = value;
            }
            get
            {
                return _ServerUpdateOperationObjectCode;
            }

        }
        /// <summary>
        /// Server object used by DeleteRowOperation for saved, editable rows.
        /// </summary>
        private string _ServerDelOperationObjectCode = string.Empty;
        /// <summary>
        /// 在Server端进行删除操作的对象代码
        /// </summary>
        [Category("新增"), Description("Server端进行删除操作的对象代码")]
        public string ServerDelOperationObjectCode
        {
            set
            {
                _ServerDelOperationObjectCode = value;
            }
            get
            {
                return _ServerDelOperationObjectCode;
            }

        }

        #endregion
        #region 以下是开发人员自定义代码非代码生成器部分
        /// <summary>
        /// Set from the server's exception Code only when an update fails; RowEditChange reads it
        /// and clears it after handling the 206 case.
        /// </summary>
        string ErrorCode = "";

        private void Gy_KjrlbListEdit_Load(object sender, System.EventArgs e)
        {
			// Every key lookup in SaveRow and DeleteRowOperation reads the grid column named here.
			OperationColumnID = "KjrlbID";	
		
        	ServerQueryOperationObjectCode = "Gy_KjrlbListEdit_QueryAll";
        	ServerInsertOperationObjectCode = "Gy_KjrlbListEdit_Insert";
        	ServerUpdateOperationObjectCode = "Gy_KjrlbListEdit_Update";
        	ServerDelOperationObjectCode = "Gy_KjrlbListEdit_Delete";
        	InputControlsStylesCode = "Gy_KjrlbListEdit";
        	// The two combo-box lookups below come after this call, because neither combo box is
        	// created in InitializeComponent.
        	CommonlyInputInitialize(InputControlsStylesCode, 0);
            _CompanyID = (ZENLEREX.Win.UserControl.InputComboBox) CommonFunction.FindControl(this,"CompanyID");
            _KjrlType = (ZENLEREX.Win.UserControl.InputComboBox) CommonFunction.FindControl(this,"KjrlType");
            // Fills the grid for the combo boxes' starting values.
            QueryOperation();
       	}
        
        /// <summary>
        /// Sends the current CompanyID and KjrlType values as Name/Value rows of a QueryCondition
        /// table. It binds the reply's BaseSetDataTable to the grid and then sets each row's
        /// editing flag from its UFlag column.
        /// </summary>
        public void QueryOperation()
        {
            DataSet myInDataSet = new AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode);
            DataTable table = new DataTable("QueryCondition");
            table.Columns.Add("Name");
            table.Columns.Add("Value");
            DataRow row = table.NewRow();
            row["Name"] = "CompanyID";
            row["Value"] = _CompanyID.Value;
            table.Rows.Add(row);
            row = table.NewRow();
            row["Name"] = "KjrlType";
            row["Value"] = _KjrlType.Value;
            table.Rows.Add(row);
            myInDataSet.Tables.Add(table);
            DataSet myOutDataSet = new DataSet();

            if (StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
            {
                // Binding replaces the grid's rows, so the editing flags below must be set again
                // after every query.
                this.gridInputAddRow.GridDataSource = myOutDataSet.Tables["BaseSetDataTable"];
                int iLastRow = this.gridInputAddRow.AvailabilityDataRows;
                for (int iRow = gridInputAddRow.Rows.Fixed; iRow <= iLastRow; iRow++)
                {
                    // UFlag is parsed as a boolean. For example, "True" makes the row read-only
                    // and "False" makes it editable, and DeleteRowOperation and the double-click
                    // handler both check this flag.
                    if (Boolean.Parse(gridInputAddRow[iRow, "UFlag"].ToString()))
                        this.gridInputAddRow.Rows[iRow].AllowEditing = false;
                    else
                        this.gridInputAddRow.Rows[iRow].AllowEditing = true;   
                }
            }
             else  MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }
        /// <summary>
        /// Dispatches on the button's Tag string; separators have no Tag and are ignored.
        /// </summary>
        private void toolBarBase_ButtonClick( object sender, ToolBarButtonClickEventArgs e )
        {   
            if(e.Button.Tag==null)
                return;
            switch(e.Button.Tag.ToString())
            {
                    case "PrintSetButton": PrintSetButtonOperation();   break;
                    case "PrintButton": PrintButtonOperation(); break;
                    case "PrintViewButton":	PrintViewButtonOperation(); break;
                    case "DelButton": DeleteRowOperation();  break;
                    case "CreateButton": AutoCreateOperation();  break;
                    // Help is raised by sending an F1 keystroke to the form instead of calling a
                    // help method directly.
                    case "SysHelpButton": SendKeys.Send("{F1}");   break;
                    case "ExitButton":  Close();  break;	
            }
        }
        
        /// <summary>
        /// The print helpers all pass the form's style code, so printing uses the same layout code
        /// as the input controls.
        /// </summary>
        private void PrintSetButtonOperation()
        {
            PrintSetupOperation(InputControlsStylesCode);	
        }
        private void PrintViewButtonOperation()
        {
            PrintViewOperation(InputControlsStylesCode,gridInputAddRow);	
        }
        private void PrintButtonOperation()
        {
            PrintOperation(InputControlsStylesCode,gridInputAddRow);
        }

        /// <summary>
        /// Opens the generation dialog for the current company and type, and reloads the grid only
        /// if the dialog reports OK. The check compares MyDialogResult with the text "OK" rather
        /// than with the DialogResult value.
        /// </summary>
        private void AutoCreateOperation()
        {
            Gy_KjrlbAutoCreate dialog = new Gy_KjrlbAutoCreate();
            dialog.CompanyID = _CompanyID.Value;
            dialog.KjrlType = _KjrlType.Value;
            dialog.ShowDialog();
            if (dialog.MyDialogResult == (DialogResult.OK).ToString())
            {
                QueryOperation();           
            }
        }

        /// <summary>
        /// Runs when the user leaves an edited row. If saving fails, the row change is cancelled
        /// and the cursor goes back to the failed row so the user can correct it.
        /// </summary>
        private void gridInputAddRow_RowEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
        {

            if (!SaveRow(e.Row))
            {
                e.Cancel = true;
                gridInputAddRow.Row = e.Row;
                // Only an update failure with code 206 moves the cursor to the UStartDate column.
                // The code is cleared so a later failure doesn't reuse it.
                if (ErrorCode == "206")
                {
                    gridInputAddRow.Col = gridInputAddRow.Cols["UStartDate"].Index;
                    ErrorCode = "";
                }
            }
        }

        /// <summary>
        /// Saves one grid row and returns false after showing the server's message on failure. Both
        /// branches send the row's data plus a MainDataTable holding CompanyID and KjrlType.
        /// </summary>
        private bool SaveRow(int CurrentRow)
        {
            // An empty key cell means the row has never been inserted.
            if (gridInputAddRow[CurrentRow, OperationColumnID] == null) //添加
            {
                DataSet myInDataSet = new AccessDataSet().CreatInDataSet(ServerInsertOperationObjectCode);
                myInDataSet.Tables.Add(gridInputAddRow.GetGridRowData(CurrentRow));
                DataTable table = new DataTable("MainDataTable");
                table.Columns.Add("CompanyID");
                table.Columns.Add("KjrlType"); 
                DataRow row = table.NewRow();
                row["CompanyID"] = _CompanyID.Value;
                row["KjrlType"] = _KjrlType.Value;
                table.Rows.Add(row); 
                myInDataSet.Tables.Add(table);
                DataSet myOutDataSet = new DataSet();

                if (StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
                {
                    // Writes the new key from the reply's CurrentID table into the row, so the
                    // next edit of this row takes the update branch instead of inserting again.
                    gridInputAddRow[CurrentRow, OperationColumnID] = myOutDataSet.Tables["CurrentID"].Rows[0]["Value"].ToString();
                   return true;
                }
                 else 
                {
                    MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            else//修改
            {
                // Update branch: the row already holds a key, so the same data goes to the update
                // object.
                DataSet myInDataSet = new AccessDataSet().CreatInDataSet(ServerUpdateOperationObjectCode);
                myInDataSet.Tables.Add(gridInputAddRow.GetGridRowData(CurrentRow));
                DataTable table = new DataTable("MainDataTable");
                table.Columns.Add("CompanyID");
                table.Columns.Add("KjrlType");
                
                DataRow row = table.NewRow();
                row["CompanyID"] = _CompanyID.Value;
                row["KjrlType"] = _KjrlType.Value;
                table.Rows.Add(row);          
                myInDataSet.Tables.Add(table);
                DataSet myOutDataSet = new DataSet();

                if (StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
                {
                     return true;
                }
                 else
                {
                    MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Keeps the failure code for RowEditChange, which runs after this returns
                    // false.
                    ErrorCode = myOutDataSet.Tables["Exception"].Rows[0]["Code"].ToString().Trim();
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes the current grid row, through the server if the row was saved. It does nothing
        /// when the grid has only fixed rows or when the cursor is on the last fixed row.
        /// </summary>
        private void DeleteRowOperation()
        {
            if (this.gridInputAddRow.Rows.Count == this.gridInputAddRow.Rows.Fixed || this.gridInputAddRow.Row == this.gridInputAddRow.Rows.Fixed - 1) return;
            // A row with no key exists only in the grid, so it is removed locally without a server
            // call. A saved row that is read-only because of its UFlag gets an error message
            // instead.
            if (gridInputAddRow[gridInputAddRow.Row, OperationColumnID] == null) gridInputAddRow.DelRow(gridInputAddRow.Row);
            else if (!gridInputAddRow.Rows[gridInputAddRow.Row].AllowEditing)MessageWindow.Show("此会计期间已结帐不允许删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                DataSet myInDataSet = new AccessDataSet().CreatInDataSet(ServerDelOperationObjectCode);
                DataTable table = new DataTable("QueryCondition");
                table.Columns.Add("Name");
                table.Columns.Add("Value");
                DataRow row = table.NewRow();
                // The key is sent under the literal name KjrlbID, which matches the value set in
                // OperationColumnID.
                row["Name"] = "KjrlbID";
                row["Value"] = gridInputAddRow[gridInputAddRow.Row, OperationColumnID];
                table.Rows.Add(row);
                myInDataSet.Tables.Add(table);
                DataSet myOutDataSet = new DataSet();

                if (StaticVariable.sZENLEREXWebService.Execute(myInDataSet, ref myOutDataSet))
                {
                    // After a successful server delete, the row is removed here only while
                    // ShowDelete is false.
                    if (!gridInputAddRow.ShowDelete) gridInputAddRow.DelRow(gridInputAddRow.Row);
                }
                else MessageWindow.Show(myOutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Raised by the base form when an input combo box changes; requerying keeps the grid in
        /// step with the chosen company and type.
        /// </summary>
        private void Gy_KjrlbListEdit_InputComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            QueryOperation();
        }		

        /// <summary>
        /// The Delete key runs the same path as the toolbar's delete button.
        /// </summary>
        private void Gy_KjrlbListEdit_KeyDown(object sender, KeyEventArgs e)
        {		
            
            switch(e.KeyCode)
            {
                    case Keys.Delete:   DeleteRowOperation();   break;
         	}
        }
        #region 功能菜单判断操作

        /// <summary>
        /// Double-clicking a read-only row only shows a message; editable rows need nothing more
        /// here.
        /// </summary>
        private void gridInputAddRow_DoubleClick(object sender, EventArgs e)
        {
            if (!gridInputAddRow.Rows[gridInputAddRow.Row].AllowEditing)
            {
                MessageWindow.Show("此会计期间已结帐不允许修改！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        /// <summary>
        /// Checks the Gy_Kjrlb_Edit permission through CommonFunction.Security, passing false as
        /// its second argument.
        /// </summary>
        private bool SecurityOperation()
        {           
            string SecurityCode="Gy_Kjrlb_Edit";
            return CommonFunction.Security(SecurityCode,false);
        }
        #endregion

        /// <summary>
        /// Checks the Period column after each cell edit, then refreshes the grid. The value is
        /// parsed as an int; 13 shows the error message, 12 passes, and an empty cell is skipped.
        /// The message does not undo the entered value.
        /// </summary>
        private void gridInputAddRow_CellEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
        {
            if (e.ColumnName == "Period")
            {
                if (gridInputAddRow[e.Row, "Period"] != null && gridInputAddRow[e.Row, "Period"].ToString() != "")
                {
                    int Period = int.Parse(gridInputAddRow[e.Row, "Period"].ToString());
                    if (Period > 12)
                        MessageWindow.Show("会计期间不能大于12！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            this.gridInputAddRow.Refresh();
        }      
        #endregion
       
        #endregion
    }
}
