/*
 * A 240 by 40 row template for train lists shows one of three layouts, chosen by the type of the
 * bound value. OnBindValue first hides every control. It then shows the station with arrival and
 * departure times for a TrainNo, a full-width memo for a Train, or six indicator icons plus a
 * legend button for a KeyValueItem. Each icon shows its colour image when the item's icon list
 * names its file, and a grey copy otherwise. The icon row and legend button appear only while
 * IsOnline is true at bind time, and the legend button raises ViewICONDescription.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Fluid;
using Fluid.Controls;
using TravelLiteLib;
using TravelLiteLib.ValueObject;
using TravelLite;
using TravelLite.AppCode;
using TravelLite.Properties;
using MobileUtility;
using System.Drawing;

namespace TravelLite.Templates
{
    public class TWRailwayTrainNoTemplate : FluidTemplate
    {
        private FluidLabel lblStation;
        private FluidLabel lblOnStationTime;
        private FluidLabel lblOnStationTime1;
        private FluidLabel lblStartTime;
        private FluidLabel lblStartTime1;
        private FluidLabel lblTrainInfo;

        private FluidButton imgAddtrain;
        private FluidButton imgBike;
        private FluidButton imgFood;
        private FluidButton imgMood;
        private FluidButton imgPeople;
        private FluidButton imgEveryday;
        private Image imggGryAddtrain;
        private Image imgGryBike;
        private Image imgGryFood;
        private Image imgGryMood;
        private Image imgGryPeople;
        private Image imgGryEveryday;
        private FluidButton btnICONDesc;

        private bool _bIsOnline = true;
        private int imgIconY = 13;

        #region constructor
        public TWRailwayTrainNoTemplate()
        {
        }
        #endregion

        #region virtual methods

        protected override void InitControl()
        {
            base.InitControl();
            this.Bounds = new Rectangle(0, 0, 240, 40);

            // The memo label spans the whole row and overlaps the station and time labels;
            // separate branches of OnBindValue make the two groups visible.
            lblTrainInfo = new FluidLabel(string.Empty, 8, 0, 240, 40);
            lblTrainInfo.LineAlignment = StringAlignment.Center;
            lblTrainInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            lblTrainInfo.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.Controls.Add(lblTrainInfo);


            // Labels are laid out left to right, each starting from the previous one's Right edge:
            // station 8 to 68, "到" 71 to 89, arrival 90 to 140, "發" 144 to 162, departure 163 to
            // 213.
            lblStation = new FluidLabel(string.Empty, 8, 0, 60, 40);
            lblStation.LineAlignment = StringAlignment.Center;
            lblStation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            lblStation.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.Controls.Add(lblStation);

            lblOnStationTime1 = new FluidLabel("到", lblStation.Right + 3, 0, 18, 40);
            lblOnStationTime1.LineAlignment = StringAlignment.Center;
            lblOnStationTime1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            lblOnStationTime1.Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);
            this.Controls.Add(lblOnStationTime1);


            lblOnStationTime = new FluidLabel(string.Empty, lblOnStationTime1.Right + 1, 0, 50, 40);
            lblOnStationTime.LineAlignment = StringAlignment.Center;
            lblOnStationTime.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            lblOnStationTime.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.Controls.Add(lblOnStationTime);


            lblStartTime1 = new FluidLabel("發", lblOnStationTime.Right + 4, 0, 18, 40);
            lblStartTime1.LineAlignment = StringAlignment.Center;
            lblStartTime1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            lblStartTime1.Font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);
            this.Controls.Add(lblStartTime1);

            lblStartTime = new FluidLabel(string.Empty, lblStartTime1.Right + 1, 0, 50, 40);
            lblStartTime.LineAlignment = StringAlignment.Center;
            lblStartTime.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            // Only the departure time is drawn in red.
            lblStartTime.ForeColor = Color.Red;
            lblStartTime.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            this.Controls.Add(lblStartTime);


            // The grey images are loaded separately from the colour images in ImageResource, which
            // the buttons use when an icon is present.
            imggGryAddtrain = ImageResource.getImage("addtrain.gif");
            imgGryBike = ImageResource.getImage("bike.gif");
            imgGryFood = ImageResource.getImage("food.gif");
            imgGryMood = ImageResource.getImage("mood.gif");
            imgGryPeople = ImageResource.getImage("people.gif");
            imgGryEveryday = ImageResource.getImage("everyday.gif");

            // The return value of InvertGrey is not used, so the grey fields keep the bitmaps
            // passed in. Each cast throws InvalidCastException if getImage returned an Image that
            // is not a Bitmap.
            MobileImage.InvertGrey((Bitmap)imggGryAddtrain);
            MobileImage.InvertGrey((Bitmap)imgGryBike);
            MobileImage.InvertGrey((Bitmap)imgGryFood);
            MobileImage.InvertGrey((Bitmap)imgGryMood);
            MobileImage.InvertGrey((Bitmap)imgGryPeople);
            MobileImage.InvertGrey((Bitmap)imgGryEveryday);

            // Icons are 20 by 20 at y 13 with 3 pixels between them: everyday at 8, people at 31,
            // addtrain at 54, bike at 77, food at 100 and mood at 123. The icon row ends at 143,
            // before the legend button at 180.
            imgEveryday = new FluidButton(string.Empty, 8, imgIconY, 20, 20);
            imgEveryday.LineAlignment = StringAlignment.Center;
            imgEveryday.Alignment = StringAlignment.Near;
            imgEveryday.Anchor = AnchorStyles.None;
            imgEveryday.Image = ImageResource.TrainEveryday;
            // Disabled, so the icons only indicate and take no clicks.
            imgEveryday.Enabled = false;
            imgEveryday.Shape = ButtonShape.RoundRect;
            this.Controls.Add(imgEveryday);

            imgPeople = new FluidButton(string.Empty, imgEveryday.Right + 3, imgIconY, 20, 20);
            imgPeople.LineAlignment = StringAlignment.Center;
            imgPeople.Alignment = StringAlignment.Near;
            imgPeople.Anchor = AnchorStyles.None;
            imgPeople.Image = ImageResource.TrainPeople;
            imgPeople.Enabled = false;
            imgPeople.Shape = ButtonShape.RoundRect;
            this.Controls.Add(imgPeople);

            imgAddtrain = new FluidButton(string.Empty, imgPeople.Right + 3, imgIconY, 20, 20);
            imgAddtrain.LineAlignment = StringAlignment.Center;
            imgAddtrain.Alignment = StringAlignment.Near;
            imgAddtrain.Anchor = AnchorStyles.None;
            imgAddtrain.Image = ImageResource.TrainAddtrain;
            imgAddtrain.Enabled = false;
            imgAddtrain.Shape = ButtonShape.RoundRect;
            this.Controls.Add(imgAddtrain);

            imgBike = new FluidButton(string.Empty, imgAddtrain.Right + 3, imgIconY, 20, 20);
            imgBike.LineAlignment = StringAlignment.Center;
            imgBike.Alignment = StringAlignment.Near;
            imgBike.Anchor = AnchorStyles.None;
            imgBike.Image = ImageResource.TrainBike;
            imgBike.Enabled = false;
            imgBike.Shape = ButtonShape.RoundRect;
            this.Controls.Add(imgBike);



            imgFood = new FluidButton(string.Empty, imgBike.Right + 3, imgIconY, 20, 20);
            imgFood.LineAlignment = StringAlignment.Center;
            imgFood.Alignment = StringAlignment.Near;
            imgFood.Anchor = AnchorStyles.None;
            imgFood.Image = ImageResource.TrainFood;
            imgFood.Enabled = false;
            imgFood.Shape = ButtonShape.RoundRect;
            this.Controls.Add(imgFood);

            imgMood = new FluidButton(string.Empty, imgFood.Right + 3, imgIconY, 20, 20);
            imgMood.LineAlignment = StringAlignment.Center;
            imgMood.Alignment = StringAlignment.Near;
            imgMood.Anchor = AnchorStyles.None;
            imgMood.Image = ImageResource.TrainMood;
            imgMood.Enabled = false;
            imgMood.Shape = ButtonShape.RoundRect;
            this.Controls.Add(imgMood);

            // The legend button is the only control in the template wired to a click handler; it
            // spans 180 to 235 across and 9 to 34 down.
            btnICONDesc = new FluidButton(string.Empty, 180, 9, 55, 25);
            btnICONDesc.LineAlignment = StringAlignment.Center;
            btnICONDesc.Alignment = StringAlignment.Near;
            btnICONDesc.Anchor = AnchorStyles.None;
            btnICONDesc.Text = "圖示說明";
            btnICONDesc.BackColor = Color.Red;
            btnICONDesc.ForeColor = Color.White;
            btnICONDesc.Click += new EventHandler(btnICONDesc_Click);
            this.Controls.Add(btnICONDesc);


        }
        /// <summary>
        /// Read only when a KeyValueItem is bound, so a change shows on the next bind.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _bIsOnline;
            }
            set
            {
                _bIsOnline = value;
            }
        }

        #endregion
        public event EventHandler ViewICONDescription;
        private void btnICONDesc_Click(object sender, EventArgs e)
        {
            if (ViewICONDescription != null)
            {
                this.ViewICONDescription(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Hides every label and button, so each bind starts from an empty row whatever the
        /// previous value showed.
        /// </summary>
        private void InitTemplateControl() 
        {
            lblStation.Visible = false;
            lblOnStationTime.Visible = false;
            lblStartTime.Visible = false;
            lblTrainInfo.Visible = false;
            lblStartTime1.Visible = false;
            lblOnStationTime1.Visible = false;

            imgAddtrain.Visible = false;
            imgBike.Visible = false;
            imgFood.Visible = false;
            imgMood.Visible = false;
            imgPeople.Visible = false;
            imgEveryday.Visible = false;
            btnICONDesc.Visible = false;
        
        }
        /// <summary>
        /// Shows the five station and time labels; the memo label and icons stay hidden.
        /// </summary>
        private void InitTrainNoControl() 
        {
            lblStation.Visible = true;
            lblOnStationTime.Visible = true;
            lblStartTime.Visible = true;
            lblStartTime1.Visible = true;
            lblOnStationTime1.Visible = true;
        }
        private void InitTrainInfoControl()
        {
            lblTrainInfo.Visible = true;
        }
        /// <summary>
        /// Both branches set all seven icon-row controls: the six icons and the legend button.
        /// </summary>
        private void InitTrainIconControl() 
        {
            if (IsOnline)
            {
                imgAddtrain.Visible = true;
                imgBike.Visible = true;
                imgFood.Visible = true;
                imgMood.Visible = true;
                imgPeople.Visible = true;
                imgEveryday.Visible = true;
                btnICONDesc.Visible = true;
            }
            else
            {
                imgAddtrain.Visible = false;
                imgBike.Visible = false;
                imgFood.Visible = false;
                imgMood.Visible = false;
                imgPeople.Visible = false;
                imgEveryday.Visible = false;
                btnICONDesc.Visible = false;
            }
        }
        /// <summary>
        /// Lowercases each ImageName and looks for sTargetIcon as a substring, so the target must
        /// be lowercase. For example, "Icons/Bike.GIF" becomes "icons/bike.gif" and matches
        /// "bike.gif". Returns false for an empty list, and a null list throws in the foreach.
        /// </summary>
        private bool chkHaveIcon(IList<TrainIconType> listSource, string sTargetIcon)
        {
            foreach (TrainIconType item in listSource)
            {
                if (item.ImageName.ToString().ToLower().IndexOf(sTargetIcon) != -1)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Picks the grey image when the icon is missing from the list and the colour image when it
        /// is present.
        /// </summary>
        private void setTranIconImage( IList<TrainIconType> listSource, FluidButton obtnImg, string sTargetIcon, Image imgGrySource, Image imgSource)
        {
            if (!this.chkHaveIcon(listSource, sTargetIcon))
            {
                obtnImg.Image = imgGrySource;
            }
            else
            {
                obtnImg.Image = imgSource;
            }
            
            
        }
        protected override void OnBindValue(object value)
        {
            // The three casts below are independent, so a value matching more than one type would
            // show each matching group.
            InitTemplateControl();
            
            TrainNo item = value as TrainNo;
            if (item != null)
            {
                InitTrainNoControl();
                lblStation.Text = item.Station;
                lblOnStationTime.Text = item.OnStationTime;
                lblStartTime.Text = item.StartTime;
            }
            else
            {
                // The hidden labels are emptied as well, so no text from an earlier bind remains.
                lblStation.Text = string.Empty;
                lblOnStationTime.Text = string.Empty;
                lblStartTime.Text = string.Empty;
            }
            
            Train train = value as Train;
            if (train != null)
            {
                InitTrainInfoControl();
                lblTrainInfo.Text = train.Memo;
            }

            KeyValueItem item1 = value as KeyValueItem;
            if (item1 != null)
            {
                InitTrainIconControl();
                // ItemValue3 must hold an IList<TrainIconType>. Any other type throws
                // InvalidCastException, and null passes the cast but throws in chkHaveIcon. The
                // images are set even when IsOnline has hidden the icons.
                IList<TrainIconType> icons = (IList<TrainIconType>)item1.ItemValue3;
                setTranIconImage(icons, imgAddtrain, "addtrain.gif", imggGryAddtrain, ImageResource.TrainAddtrain);
                setTranIconImage(icons, imgBike, "bike.gif", imgGryBike, ImageResource.TrainBike);
                setTranIconImage(icons, imgFood, "food.gif", imgGryFood, ImageResource.TrainFood);
                setTranIconImage(icons, imgMood, "mood.gif", imgGryMood, ImageResource.TrainMood);
                setTranIconImage(icons, imgPeople, "people.gif", imgGryPeople, ImageResource.TrainPeople);
                setTranIconImage(icons, imgEveryday, "everyday.gif", imgGryEveryday, ImageResource.TrainEveryday);

            }
        }
    }
}
