/*
 * Builds a maintenance screen that lists the subject's question records in a grid and lets the
 * user tick rows and gather them into a selection dictionary keyed by question id. On load it
 * reads the subject id once, then asks ClsDB whether any JH series rows exist: if so it builds the
 * grouped high-school layout of series checkboxes, otherwise the middle-school layout, and in both
 * cases it then appends a checked list of H booklets. Both layouts create their panels, labels and
 * checkboxes at run time, put them into flowSeries, and place flowSeries in flowLayoutPanel1 ahead
 * of the booklet list. The grid buttons tick or untick column 0 on every row, copy ticked rows
 * into downLoadArry without duplicates, or empty it after a Yes/No prompt. Load must fill strID
 * before either builder runs, and both builders draw tab order from the shared tabIndex counter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    public partial class Form_QuestionMentenance : Form
    {
        /// <summary>
        /// Filled once in Load from ClsDB.GetKyokaID and passed to every series and question query
        /// in this class, so it must be set before MakeSeriesPropaty or MakeSeriesListBox runs.
        /// </summary>
        private string strID;                     //教科ID
        /// <summary>
        /// Shared running counter: each series checkbox takes the current value and then increments
        /// it, so boxes get 0, 1, 2 and so on in the order their rows are read.
        /// </summary>
        private int tabIndex = 0;                 //シリーズ欄のタブ順
        /// <summary>
        /// Entry i holds the simbol of the row whose display text is item i of listSashiBox,
        /// because MakeSeriesListBox appends to both in the same loop; adding to one without the
        /// other would shift the mapping.
        /// </summary>
        private List<string> SashiList;           //冊子のシンボル（listSashiBox と同じ並び）
        /// <summary>
        /// Key is the grid's id text and value its filename; buttonListAdd adds only keys not yet
        /// present, so each question appears at most once and keeps the filename from its first
        /// addition.
        /// </summary>
        private Dictionary<string, string> downLoadArry = new Dictionary<string, string>();   //選択リスト（問題ID, ファイル名）

        /// <summary>
        /// Builds only the designer controls; the run-time series controls are made in the Load
        /// handler, once strID is known.
        /// </summary>
        public Form_QuestionMentenance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order of steps matters: strID first, then the series panel, then the booklet list,
        /// so flowLayoutPanel1 shows them in that order, and last the question grid.
        /// </summary>
        private void Form_QuestionMentenance_Load(object sender, EventArgs e)
        {
            // Every later query takes this id, so this call must come before the layout is built.
            strID = ClsDB.GetKyokaID();

            // "JH" のシリーズがインストールされていれば高校（システム数学）の配置
            if (ClsDB.GetDataSetSeriesPropaty(strID, "JH").Rows.Count > 0)
            {
                // High-school layout; MakeSeriesPropaty runs the same JH query again itself rather
                // than reusing this result.
                MakeSeriesPropaty(2);
            }
            else
            {
                // Middle-school layout, built from the H rows.
                MakeSeriesPropaty(1);
            }
            // Runs after either layout, so the H booklet list is always shown below the series
            // panel, even in the high-school layout.
            MakeSeriesListBox();

            //問題一覧
            DataTable dt = ClsDB.GetMondaiMydata(ClsDB.GetConnectStringKyoka(strID));
            // Each question becomes one grid row: column 0 is an unticked checkbox, column 1 the
            // id and column 2 the filename. The button handlers read these columns by index.
            foreach (DataRow row in dt.Rows)
            {
                dataGridView1.Rows.Add(false, row["id"].ToString(), row["filename"].ToString());
            }
        }


        /// <summary>
        /// A swSchool of 1 builds the middle-school groups from H rows and returns early; any other
        /// value falls through to the high-school block built from JH rows. Both paths create fresh
        /// panels, size seriesChekBoxes to the row count, and end by adding flowSeries to
        /// flowLayoutPanel1.
        /// </summary>
        private void MakeSeriesPropaty(int swSchool)
        {
            if (swSchool ==1)
            {
                //中学教材

                flowText = new System.Windows.Forms.FlowLayoutPanel();
                // All four group panels start hidden. A panel becomes visible only when a row of
                // its bunrui opens a group, so a kind with no rows stays invisible even though its
                // panel is still added to flowSeries below.
                flowShidosho = new System.Windows.Forms.FlowLayoutPanel();
                flowSankousho = new System.Windows.Forms.FlowLayoutPanel();
                flowMondai = new System.Windows.Forms.FlowLayoutPanel();

                flowText.Visible = false;
                flowShidosho.Visible = false;
                flowSankousho.Visible = false;
                flowMondai.Visible = false;
                
                labelSeries = new System.Windows.Forms.Label();
                labelSeries.Text = "●シリーズ：";
                labelSeries.Name = "labelSeries";
                labelSeries.AutoSize = true;
                labelSeries.Anchor = (AnchorStyles.None);
                labelSeries.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                // The H rows drive this layout; each row's name, bunrui and keyid are read in the
                // loop.
                string strKubun = "H";
                DataTable dt = ClsDB.GetDataSetSeriesPropaty(strID, strKubun);
                long dtCount = dt.Rows.Count;
                // One slot per row. A row whose bunrui is none of TXh, TXm, SR or CP leaves its
                // slot null and does not take a tab index.
                seriesChekBoxes = new System.Windows.Forms.CheckBox[dtCount];      // 配列の初期化
                string BeforeBunrui = "";
                string bunrui = "";
                string key_id = "";
                for (int i = 0; i < dtCount; i++)
                {
                    // The name text becomes the checkbox caption here, unlike the high-school
                    // layout, which shows a derived short label.
                    string strValue = dt.Rows[i]["name"].ToString(); //購入者情報
                    bunrui = dt.Rows[i]["bunrui"].ToString();    //シリーズ種別
                    key_id = dt.Rows[i]["keyid"].ToString();   //KeyID

                    //グループボックスでわける
                    if (bunrui != BeforeBunrui)
                    {
                        switch (bunrui)
                        {
                            // テキスト
                            case "TXh":
                                flowText.Visible = true;
                                flowText.Name = "flowText";
                                flowText.AutoSize = true;
                                flowText.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                                flowText.Size = new System.Drawing.Size(160, 12);
                                flowText.Anchor = (AnchorStyles.None);

                                // The heading label goes in first, so the checkboxes added to this
                                // panel later follow it on the same line.
                                labelText = new System.Windows.Forms.Label();
                                labelText.Text = "教科書　";
                                labelText.Name = "labelText";
                                labelText.AutoSize = true;
                                labelText.Anchor = (AnchorStyles.None);
                                labelText.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                                flowText.Controls.Add(labelText);
                                break;
                            case "TXm":
                                flowShidosho.Visible = true;
                                flowShidosho.Name = "flowShidosho";
                                flowShidosho.AutoSize = true;
                                flowShidosho.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                                flowShidosho.Anchor = (AnchorStyles.None);

                                labelShidosho = new System.Windows.Forms.Label();
                                labelShidosho.Text = "指導書　";
                                labelShidosho.Name = "labelText";
                                labelShidosho.AutoSize = true;
                                labelShidosho.Anchor = (AnchorStyles.None);
                                labelShidosho.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                                flowShidosho.Controls.Add(labelShidosho);
                                break;
                            // The SR and CP groups get no heading label; their panels hold only
                            // checkboxes.
                            case "SR":
                                flowSankousho.Visible = true;
                                flowSankousho.Name = "flowSankousho";
                                flowSankousho.AutoSize = true;
                                flowSankousho.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                                flowSankousho.Anchor = (AnchorStyles.None);

                                break;
                            case "CP":
                                flowMondai.Visible = true;
                                flowMondai.Name = "flowMondai";
                                flowMondai.AutoSize = true;
                                flowMondai.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                                flowMondai.Size = new System.Drawing.Size(200, 12);
                                break;
                            default:
                                break;
                        }
                    }


                    // Each known bunrui gets a checkbox that shows the row's name, stores keyid in
                    // Name and is added to its kind's panel. No flow break is set, so boxes of one
                    // kind line up and wrap side by side.
                    switch (bunrui)
                    {
                        // テキスト
                        case "TXh":
                            this.seriesChekBoxes[i] = new CheckBox();
                            this.seriesChekBoxes[i].AutoSize = true;
                            // Every series checkbox in both layouts gets this same Tag value.
                            this.seriesChekBoxes[i].Tag = "1005";
                            this.seriesChekBoxes[i].Name = key_id;
                            this.seriesChekBoxes[i].TabIndex = tabIndex++;
                            this.seriesChekBoxes[i].Text = strValue;
                            this.seriesChekBoxes[i].UseVisualStyleBackColor = true;
                            this.seriesChekBoxes[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                            this.flowText.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowText.SetFlowBreak(this.seriesChekBoxes[i], false);
                            break;
                        case "TXm":
                            this.seriesChekBoxes[i] = new CheckBox();
                            this.seriesChekBoxes[i].AutoSize = true;
                            this.seriesChekBoxes[i].Tag = "1005";
                            this.seriesChekBoxes[i].Name = key_id;
                            this.seriesChekBoxes[i].TabIndex = tabIndex++;
                            this.seriesChekBoxes[i].Text = strValue; 
                            this.seriesChekBoxes[i].UseVisualStyleBackColor = true;
                            this.seriesChekBoxes[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                            this.flowShidosho.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowShidosho.SetFlowBreak(this.seriesChekBoxes[i], false);
                            break;
                        case "SR":
                            this.seriesChekBoxes[i] = new CheckBox();
                            this.seriesChekBoxes[i].AutoSize = true;
                            this.seriesChekBoxes[i].Tag = "1005";
                            this.seriesChekBoxes[i].Name = key_id;
                            this.seriesChekBoxes[i].TabIndex = tabIndex++;
                            this.seriesChekBoxes[i].Text = strValue; 
                            this.seriesChekBoxes[i].UseVisualStyleBackColor = true;
                            this.seriesChekBoxes[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                            this.flowSankousho.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowSankousho.SetFlowBreak(this.seriesChekBoxes[i], false);
                            break;
                        case "CP":
                            this.seriesChekBoxes[i] = new CheckBox();
                            this.seriesChekBoxes[i].AutoSize = true;
                            this.seriesChekBoxes[i].Tag = "1005";
                            this.seriesChekBoxes[i].Name = key_id;
                            this.seriesChekBoxes[i].TabIndex = tabIndex++;
                            this.seriesChekBoxes[i].Text = strValue;
                            this.seriesChekBoxes[i].UseVisualStyleBackColor = true;
                            this.seriesChekBoxes[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                           
                            this.flowMondai.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowMondai.SetFlowBreak(this.seriesChekBoxes[i], false);
                            break;
                        default:
                            break;
                    }
                    
                    // Remembered for the next row's group-change test.
                    BeforeBunrui = bunrui;
                }

                // The final order in flowSeries is heading, then the textbook, teaching-guide,
                // reference and CP panels, each on its own line because of the flow breaks.
                this.flowSeries.Controls.Add(labelSeries);
                this.flowSeries.SetFlowBreak(labelSeries, true);

                // flowText is added without a try block; the other three panels are each wrapped
                // separately.
                this.flowSeries.Controls.Add(this.flowText);
                this.flowSeries.SetFlowBreak(this.flowText, true);

                // The panels were all assigned at the start of this branch, so these null tests
                // always pass here. Any exception from an add is swallowed, and the next panel is
                // still tried.
                try
                {
                    if (this.flowShidosho != null)
                    {
                        this.flowSeries.Controls.Add(this.flowShidosho);
                        this.flowSeries.SetFlowBreak(this.flowShidosho, true);
                    }
                }
                catch
                {
                }
                
                try
                {
                    if (this.flowSankousho != null)
                    {
                        this.flowSeries.Controls.Add(this.flowSankousho);
                        this.flowSeries.SetFlowBreak(this.flowSankousho, true);
                    }
                }
                catch
                {
                }
                
                try
                {
                    if (this.flowMondai != null)
                    {
                        this.flowSeries.Controls.Add(this.flowMondai);
                        this.flowSeries.SetFlowBreak(this.flowMondai, true);
                    }
                }
                catch
                {
                }

                // flowSeries goes into flowLayoutPanel1 first, so the booklet list added by
                // MakeSeriesListBox lands after it.
                this.flowLayoutPanel1.Controls.Add(this.flowSeries);
                this.flowLayoutPanel1.SetFlowBreak(this.flowSeries, true);
                return;
            }

            //高校教材
            {
            // Nine hidden panels: 1 to 3 hold the text, algebra and geometry boxes of the first
            // system group, 4 to 6 the same for the second, and 7, 8 and 9 one panel each for the
            // third to fifth groups.
            flowSystem1 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem2 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem3 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem4 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem5 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem6 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem7 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem8 = new System.Windows.Forms.FlowLayoutPanel();
            flowSystem9 = new System.Windows.Forms.FlowLayoutPanel();

            flowSystem1.Visible = false;
            flowSystem2.Visible = false;
            flowSystem3.Visible = false;
            flowSystem4.Visible = false;
            flowSystem5.Visible = false;
            flowSystem6.Visible = false;
            flowSystem7.Visible = false;
            flowSystem8.Visible = false;
            flowSystem9.Visible = false;

            // The overall title of this layout; it and the booklet heading are placed at the top
            // of flowSeries after the loop.
            labelSeries = new System.Windows.Forms.Label();
            labelSeries.Text = "＜システム数学＞";
            labelSeries.Name = "labelSeries";
            labelSeries.AutoSize = true;
            labelSeries.Anchor = (AnchorStyles.None);
            labelSeries.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            

            labelSashiJH = new System.Windows.Forms.Label();
            labelSashiJH.Text = "●冊子：";
            labelSashiJH.Name = "labelSeries";
            labelSashiJH.AutoSize = true;
            labelSashiJH.Anchor = (AnchorStyles.None);
            labelSashiJH.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

            string strKubun = "JH";
            // Same kind code that Load tested, queried again here.
            DataTable dt = ClsDB.GetDataSetSeriesPropaty(strID, strKubun);
            long dtCount = dt.Rows.Count;
            // Load picks this layout only when a JH row exists, so this guard matters only if this
            // second query comes back empty. In that case flowGakko is hidden and the loop below
            // does nothing.
            if (dtCount == 0)
            {
                flowGakko.Visible = false;
            }

            // Unlike the middle-school branch, every row fills its slot, because the checkbox is
            // created before the placement switch.
            seriesChekBoxes = new System.Windows.Forms.CheckBox[dtCount];      // 配列の初期化

            string BeforeBunrui = "";
            string bunrui = "";
            string key_id = "";
            string system = "";
            string BeforeSystem = "";

            for (int i = 0; i < dtCount; i++)
            {
                string strValue = dt.Rows[i]["name"].ToString(); //購入者情報
                // The first six characters of the name choose the group; for example, a name
                // starting with "システム数1" yields "システム数1". A name shorter than six characters makes
                // Substring throw. A prefix that matches no case label falls to default in both
                // switches, so its checkbox is created but added to no panel.
                system = strValue.Substring(0, 6);       //システム別グループ
                bunrui = dt.Rows[i]["bunrui"].ToString();    //シリーズ種別
                key_id = dt.Rows[i]["keyid"].ToString();   //KeyID

                // Group panels and labels are set up only when the six-character prefix changes
                // from the previous row, so rows should arrive grouped by prefix. A repeat after
                // another prefix rebuilds the labels and adds another heading to each panel.
                if (system != BeforeSystem)
                {
                    switch (system)
                    {
                        // テキスト
                        case "システム数1":
                            flowSystem1.Visible = true;
                            flowSystem1.Name = "flowSystem1";
                            flowSystem1.AutoSize = true;
                            // Panels 1 to 6 are indented 20 pixels from the left; panels 7 to 9
                            // have no indent.
                            flowSystem1.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
                            flowSystem1.Anchor = (AnchorStyles.None);

                            flowSystem2.Visible = true;
                            flowSystem2.Name = "flowSystem2";
                            flowSystem2.AutoSize = true;
                            flowSystem2.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
                            flowSystem2.Anchor = (AnchorStyles.None);

                            flowSystem3.Visible = true;
                            flowSystem3.Name = "flowSystem3";
                            flowSystem3.AutoSize = true;
                            flowSystem3.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
                            flowSystem3.Anchor = (AnchorStyles.None);


                            // labelSystem1 is not placed in any panel; after the loop it goes
                            // straight into flowSeries above panels 1 to 3, as a title for the
                            // group.
                            labelSystem1 = new System.Windows.Forms.Label();
                            labelSystem1.Text = "システム数学1";
                            labelSystem1.Name = "labelSystem1";
                            labelSystem1.AutoSize = true;
                            labelSystem1.Anchor = (AnchorStyles.None);
                            labelSystem1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            labelSystem1Text1 = new System.Windows.Forms.Label();
                            labelSystem1Text1.Text = "テキスト　";
                            labelSystem1Text1.Name = "labelSystem1Text1";
                            labelSystem1Text1.AutoSize = true;
                            labelSystem1Text1.Anchor = (AnchorStyles.None);
                            labelSystem1Text1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            labelSystem1Text2 = new System.Windows.Forms.Label();
                            labelSystem1Text2.Text = "問題集　代数編　";
                            labelSystem1Text2.Name = "labelSystem1Text2";
                            labelSystem1Text2.AutoSize = true;
                            labelSystem1Text2.Anchor = (AnchorStyles.None);
                            labelSystem1Text2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            labelSystem1Text3 = new System.Windows.Forms.Label();
                            labelSystem1Text3.Text = "問題集　幾何編　";
                            labelSystem1Text3.Name = "labelSystem1Text3";
                            labelSystem1Text3.AutoSize = true;
                            labelSystem1Text3.Anchor = (AnchorStyles.None);
                            labelSystem1Text3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            // Each of the three panels starts with its kind heading, so the
                            // checkboxes added later follow it on the same line.
                            flowSystem1.Controls.Add(labelSystem1Text1);
                            flowSystem1.SetFlowBreak(labelSystem1Text1, false);

                            flowSystem2.Controls.Add(labelSystem1Text2);
                            flowSystem2.SetFlowBreak(labelSystem1Text2, false);

                            flowSystem3.Controls.Add(labelSystem1Text3);
                            flowSystem3.SetFlowBreak(labelSystem1Text3, false);

                            break;
                        case "システム数2":
                            flowSystem4.Visible = true;
                            flowSystem4.Name = "flowSystem4";
                            flowSystem4.AutoSize = true;
                            flowSystem4.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
                            flowSystem4.Anchor = (AnchorStyles.None);

                            flowSystem5.Visible = true;
                            flowSystem5.Name = "flowSystem5";
                            flowSystem5.AutoSize = true;
                            flowSystem5.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
                            flowSystem5.Anchor = (AnchorStyles.None);

                            flowSystem6.Visible = true;
                            flowSystem6.Name = "flowSystem6";
                            flowSystem6.AutoSize = true;
                            flowSystem6.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
                            flowSystem6.Anchor = (AnchorStyles.None);

                            labelSystem2 = new System.Windows.Forms.Label();
                            labelSystem2.Text = "システム数学2";
                            labelSystem2.Name = "labelSystem2";
                            labelSystem2.AutoSize = true;
                            labelSystem2.Anchor = (AnchorStyles.None);
                            labelSystem2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            labelSystem2Text1 = new System.Windows.Forms.Label();
                            labelSystem2Text1.Text = "テキスト　";
                            labelSystem2Text1.Name = "labelSystem2Text1";
                            labelSystem2Text1.AutoSize = true;
                            labelSystem2Text1.Anchor = (AnchorStyles.None);
                            labelSystem2Text1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            labelSystem2Text2 = new System.Windows.Forms.Label();
                            labelSystem2Text2.Text = "問題集　代数編　";
                            labelSystem2Text2.Name = "labelSystem2Text2";
                            labelSystem2Text2.AutoSize = true;
                            labelSystem2Text2.Anchor = (AnchorStyles.None);
                            labelSystem2Text2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            labelSystem2Text3 = new System.Windows.Forms.Label();
                            labelSystem2Text3.Text = "問題集　幾何編　";
                            labelSystem2Text3.Name = "labelSystem2Text3";
                            labelSystem2Text3.AutoSize = true;
                            labelSystem2Text3.Anchor = (AnchorStyles.None);
                            labelSystem2Text3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            flowSystem4.Controls.Add(labelSystem2Text1);
                            flowSystem4.SetFlowBreak(labelSystem2Text1, false);

                            flowSystem5.Controls.Add(labelSystem2Text2);
                            flowSystem5.SetFlowBreak(labelSystem2Text2, false);

                            flowSystem6.Controls.Add(labelSystem2Text3);
                            flowSystem6.SetFlowBreak(labelSystem2Text3, false);

                            break;
                        case "システム数3":
                            flowSystem7.Visible = true;
                            flowSystem7.Name = "flowSystem7";
                            flowSystem7.AutoSize = true;
                            flowSystem7.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                            flowSystem7.Anchor = (AnchorStyles.None);

                            // The third to fifth groups use one panel each, headed by the group's
                            // own title instead of per-kind headings.
                            labelSystem3 = new System.Windows.Forms.Label();
                            labelSystem3.Text = "システム数学3　";
                            labelSystem3.Name = "labelSystem3";
                            labelSystem3.AutoSize = true;
                            labelSystem3.Anchor = (AnchorStyles.None);
                            labelSystem3.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            flowSystem7.Controls.Add(labelSystem3);

                            break;
                        case "システム数4":
                            flowSystem8.Visible = true;
                            flowSystem8.Name = "flowSystem8";
                            flowSystem8.AutoSize = true;
                            flowSystem8.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                            flowSystem8.Anchor = (AnchorStyles.None);

                            labelSystem4 = new System.Windows.Forms.Label();
                            labelSystem4.Text = "システム数学4　";
                            labelSystem4.Name = "labelSystem4";
                            labelSystem4.AutoSize = true;
                            labelSystem4.Anchor = (AnchorStyles.None);
                            labelSystem4.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            flowSystem8.Controls.Add(labelSystem4);

                            break;

                        case "システム数5":
                            flowSystem9.Visible = true;
                            flowSystem9.Name = "flowSystem9";
                            flowSystem9.AutoSize = true;
                            flowSystem9.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                            flowSystem9.Anchor = (AnchorStyles.None);

                            labelSystem5 = new System.Windows.Forms.Label();
                            labelSystem5.Text = "システム数学5　";
                            labelSystem5.Name = "labelSystem5";
                            labelSystem5.AutoSize = true;
                            labelSystem5.Anchor = (AnchorStyles.None);
                            labelSystem5.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                            flowSystem9.Controls.Add(labelSystem5);
                            break;
                        default:
                            break;
                    }
                }
                // 種別名称をセットする

                string labelName = "";
                if (strValue.Contains("発展"))
                {
                    labelName = "発展編";
                }
                else if (strValue.Contains("標準"))
                {
                    labelName = "標準編";
                }
                else if (strValue.Contains("代数"))
                {
                    labelName = "代数編";
                }
                else if (strValue.Contains("幾何"))
                {
                    labelName = "幾何編";
                }
                else if (bunrui == "TXh")
                {
                    labelName = "テキスト";
                }
                else
                {
                    labelName = "問題集";
                }


                // Every JH row gets a checkbox and advances tabIndex, with keyid again carried in
                // Name. AutoSize is on, so the box sizes itself to its caption.
                this.seriesChekBoxes[i] = new CheckBox();
                this.seriesChekBoxes[i].AutoSize = true;
                this.seriesChekBoxes[i].Tag = "1005";
                this.seriesChekBoxes[i].Name = key_id;
                this.seriesChekBoxes[i].Size = new Size(48, 12);
                this.seriesChekBoxes[i].TabIndex = tabIndex++;
                this.seriesChekBoxes[i].Text = labelName;
                this.seriesChekBoxes[i].UseVisualStyleBackColor = true;
                this.seriesChekBoxes[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                // Placement tests bunrui before the name. For the first two groups, a TXh row goes
                // to the text panel even if its name says 代数; for example, such a row is captioned
                // 代数編 yet sits in flowSystem1 or flowSystem4. Other rows go to the algebra panel
                // if the name contains 代数, and everything else goes to the third panel.
                switch (system)
                {
                    // システム数1
                    case "システム数1":
                        if (bunrui == "TXh")
                        {
                            this.flowSystem1.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowSystem1.SetFlowBreak(this.seriesChekBoxes[i], false);
                        }
                        else if (strValue.Contains("代数"))
                        {
                            this.flowSystem2.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowSystem2.SetFlowBreak(this.seriesChekBoxes[i], false);
                        }
                        else
                        {
                            this.flowSystem3.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowSystem3.SetFlowBreak(this.seriesChekBoxes[i], false);
                        }
                        break;

                    case "システム数2":
                        if (bunrui == "TXh")
                        {
                            this.flowSystem4.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowSystem4.SetFlowBreak(this.seriesChekBoxes[i], false);
                        }
                        else if (strValue.Contains("代数"))
                        {
                            this.flowSystem5.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowSystem5.SetFlowBreak(this.seriesChekBoxes[i], false);
                        }
                        else
                        {
                            this.flowSystem6.Controls.Add(this.seriesChekBoxes[i]);
                            this.flowSystem6.SetFlowBreak(this.seriesChekBoxes[i], false);
                        }
                        break;

                    // The third to fifth groups ignore bunrui: every row of the group lands in its
                    // single panel.
                    case "システム数3":
                        this.flowSystem7.Controls.Add(this.seriesChekBoxes[i]);
                        this.flowSystem7.SetFlowBreak(this.seriesChekBoxes[i], false);
                        break;
                    case "システム数4":
                        this.flowSystem8.Controls.Add(this.seriesChekBoxes[i]);
                        this.flowSystem8.SetFlowBreak(this.seriesChekBoxes[i], false);
                        break;

                    case "システム数5":
                        this.flowSystem9.Controls.Add(this.seriesChekBoxes[i]);
                        this.flowSystem9.SetFlowBreak(this.seriesChekBoxes[i], false);
                        break;

                    default:
                        break;
                }

                BeforeBunrui = bunrui;
                // Feeds the next row's prefix-change test.
                BeforeSystem = system;
            }

            // flowSeries receives the title, the booklet heading, then each group title followed
            // by its panels, each on its own line.
            this.flowSeries.Controls.Add(this.labelSeries);
            this.flowSeries.SetFlowBreak(labelSeries, true);

            this.flowSeries.Controls.Add(this.labelSashiJH);
            this.flowSeries.SetFlowBreak(labelSashiJH, true);

            try
            {
                // labelSystem1 is assigned only when a first-group row is met; the null test skips
                // the add when the field holds nothing.
                if (this.labelSystem1 != null)
                {
                    this.flowSeries.Controls.Add(this.labelSystem1);
                    this.flowSeries.SetFlowBreak(labelSystem1, true);
                }
            }
            catch
            {
            }
            
            try
            {
                // The nine panels were assigned at the start of this block, so these tests always
                // pass. Hidden panels are added but stay invisible, and any exception from an add
                // is swallowed before moving to the next one.
                if (this.flowSystem1 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem1);
                    this.flowSeries.SetFlowBreak(this.flowSystem1, true);
                }
            }
            catch
            {
            }

            try
            {
                if (this.flowSystem2 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem2);
                    this.flowSeries.SetFlowBreak(this.flowSystem2, true);
                }
            }
            catch
            {
            }
            
            try
            {
                if (this.flowSystem3 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem3);
                    this.flowSeries.SetFlowBreak(this.flowSystem3, true);
                }
            }
            catch
            {
            }

            try
            {
                // Same pattern for the second group: its title goes in first, then panels 4 to 6.
                if (this.labelSystem2 != null)
                {
                    this.flowSeries.Controls.Add(this.labelSystem2);
                    this.flowSeries.SetFlowBreak(labelSystem2, true);
                }
            }
            catch
            {
            }
            
            try
            {
                if (this.flowSystem4 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem4);
                    this.flowSeries.SetFlowBreak(this.flowSystem4, true);
                }
            }
            catch
            {
            }
            
            try
            {
                if (this.flowSystem5 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem5);
                    this.flowSeries.SetFlowBreak(this.flowSystem5, true);
                }
            }
            catch
            {
            }
            
            try
            {
                if (this.flowSystem6 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem6);
                    this.flowSeries.SetFlowBreak(this.flowSystem6, true);
                }
            }
            catch
            {
            }
            
            // The last three groups need no separate title add, because their title label already
            // sits inside panels 7 to 9.
            try
            {
                if (this.flowSystem7 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem7);
                    this.flowSeries.SetFlowBreak(this.flowSystem7, true);
                }
            }
            catch
            {
            }
            
            try
            {
                if (this.flowSystem8 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem8);
                    this.flowSeries.SetFlowBreak(this.flowSystem8, true);
                }
            }
            catch
            {
            }
            
            try
            {
                if (this.flowSystem9 != null)
                {
                    this.flowSeries.Controls.Add(this.flowSystem9);
                    this.flowSeries.SetFlowBreak(this.flowSystem9, true);
                }
            }
            catch
            {
            }

            // Placed before the booklet list, as in the middle-school branch.
            this.flowLayoutPanel1.Controls.Add(this.flowSeries);
            this.flowLayoutPanel1.SetFlowBreak(this.flowSeries, true);
            return;
            }
        }

        /// <summary>
        /// Builds the booklet heading and a 300 by 150 checked list from the H rows. Each row's
        /// display text goes into the box and its simbol into SashiList in the same step, so index
        /// i means the same booklet in both. SashiList is recreated here, so any earlier contents
        /// are dropped.
        /// </summary>
        private void MakeSeriesListBox()
        {
            //冊子名はリストに格納しておき、リストボックスに表示する。
            labelSashiH = new System.Windows.Forms.Label();
            labelSashiH.Text = "●冊子：";
            labelSashiH.Name = "labelSashiH";
            labelSashiH.AutoSize = true;
            labelSashiH.Anchor = (AnchorStyles.None);
            labelSashiH.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

            SashiList = new List<string>();
            listSashiBox=new CheckedListBox();
            listSashiBox.Size = new Size(300, 150);
            listSashiBox.Anchor = (AnchorStyles.None);
            listSashiBox.Margin = new System.Windows.Forms.Padding(2, 0, 0, 5);

            string strKubun = "H";
            // This is the same H query the middle-school layout uses, read a second time. An empty
            // result leaves the box empty but still shown.
            DataTable dt = ClsDB.GetDataSetSeriesPropaty(strID, strKubun);
            {
                long dtCount = dt.Rows.Count;
                string displayName = "";
                string simbol = "";

                for (int i = 0; i < dtCount; i++)
                {
                    displayName = dt.Rows[i]["display"].ToString(); //表示名
                    simbol = dt.Rows[i]["simbol"].ToString(); //シンボル名
                    // The symbol and the display text must be appended together to keep the two
                    // index sequences aligned.
                    SashiList.Add(simbol);
                    listSashiBox.Items.Add(displayName);
                }
            }

            // Added after flowSeries, so the booklet heading and list appear below the series
            // panel.
            this.flowLayoutPanel1.Controls.Add(labelSashiH);
            this.flowLayoutPanel1.SetFlowBreak(labelSashiH, true);

            this.flowLayoutPanel1.Controls.Add(listSashiBox);
            this.flowLayoutPanel1.SetFlowBreak(listSashiBox, true);
            return;
        }

        #region イベントメソッド(追加など)
        // すべて選択
        private void buttonAllSel_Click(object sender, EventArgs e)
        {
            // Ticks column 0 on every grid row; the wait cursor is shown for the length of the
            // loop.
            Cursor.Current = Cursors.WaitCursor;
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                dataGridView1[0, i].Value = true;
            }
            Cursor.Current = Cursors.Default;
        }

        // すべて解除
        private void buttonAllClear_Click(object sender, EventArgs e)
        {
            // Unticks column 0 on every row. It does not touch downLoadArry, so rows already added
            // to the selection stay there.
            Cursor.Current = Cursors.WaitCursor;
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                dataGridView1[0, i].Value = false;
            }
            Cursor.Current = Cursors.Default;
        }

        // 一覧に追加
        private void buttonListAdd_Click(object sender, EventArgs e)
        {
            // Copies each ticked row into downLoadArry. Unticked rows are never removed from the
            // dictionary, so unticking after an add does not undo it.
            Cursor.Current = Cursors.WaitCursor;
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                // Column 0 is cast to bool only after the null test, so a cell with no value
                // counts as unticked rather than throwing.
                if (dataGridView1[0, i].Value!= null && (bool)dataGridView1[0, i].Value == true)
                {
                    string keyID = dataGridView1.Rows[i].Cells[1].Value.ToString();
                    string strFileName = dataGridView1.Rows[i].Cells[2].Value.ToString();
                    // Ids already present are skipped, so pressing the button twice with the same
                    // rows adds nothing new and keeps the first filename.
                    if (downLoadArry.ContainsKey(keyID) == false)
                    {
                        downLoadArry.Add(keyID, strFileName);
                    }
                }
            }
                Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Empties the whole selection only when the user answers Yes; No leaves downLoadArry
        /// untouched. The grid ticks are not reset either way.
        /// </summary>
        private void buttonListClear_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show("選択リストを空にしますか？",
                        "選択リスト削除",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question);

            //何が選択されたか調べる
            if (result == DialogResult.Yes)
            {
                downLoadArry.Clear();
            }
        }
        #endregion


    }
}
