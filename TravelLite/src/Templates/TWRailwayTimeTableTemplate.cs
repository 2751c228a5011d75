/*
 * Draws one timetable row for a Train in a Fluid list. InitControl lays out a bold first line, a
 * red second line and a strip of six 20-pixel icon buttons, and loads a grey variant of each icon.
 * OnBindValue fills both lines from the bound Train. For online data it gives each icon button its
 * coloured or grey image through setTranIconImage, which asks chkHaveIcon whether the train's
 * IconList names that icon. Offline trains have the whole strip hidden.
 */
namespace TravelLite.Templates
{
    using Fluid.Controls;
    using MobileUtility;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using TravelLite.AppCode;
    using TravelLite.ListBoxes;
    using TravelLiteLib.ValueObject;

    public class TWRailwayTimeTableTemplate : FluidTemplate
    {
        private TWRailwayTimeTableListBox _listBox;

        public TWRailwayTimeTableTemplate()
        {
        }

        private bool chkHaveIcon(IList<TrainIconType> listSource, string sTargetIcon)
        {
            // Matching is a substring test on the lowercased image name, so it relies on every
            // target passed in being lowercase already. For example, "Img/Bike.GIF" becomes
            // "img/bike.gif", which contains "bike.gif". An empty list yields false.
            foreach (TrainIconType type in listSource)
            {
                if (type.ImageName.ToString().ToLower().IndexOf(sTargetIcon) != -1)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnBindValue(object value)
        {
            Train train = value as Train;
            if (train != null)
            {
                FluidLabel label = this.label1;
                // For example, TypeName "A", Number "101", Type "X", SEStation "P至Q" and TrainTime
                // "2:10" give "A 101 (X) [P-Q] 2:10". A Type of "--" drops the parentheses and
                // leaves two spaces after the number.
                label.Text = train.TypeName + " " + train.Number + " " +
                                        getTrainType(train.Type) + " [" + train.SEStation.Replace("至", "-") + "] " + train.TrainTime;
                this.label2.Text = train.StartTime + "-" + train.EndTime;
                // For a Train, both branches set the visibility of all six buttons, so the strip
                // never keeps the visibility left by an earlier bind.
                if (train.QueryDataType == TravelLiteLib.ValueObject.Train.DataType.Onlne)
                {
                    this.imgAddtrain.Visible = true;
                    this.imgBike.Visible = true;
                    this.imgFood.Visible = true;
                    this.imgMood.Visible = true;
                    this.imgPeople.Visible = true;
                    this.imgEveryday.Visible = true;
                    this.setTranIconImage(train.IconList, this.imgAddtrain, "addtrain.gif", this.imggGryAddtrain, ImageResource.TrainAddtrain);
                    this.setTranIconImage(train.IconList, this.imgBike, "bike.gif", this.imgGryBike, ImageResource.TrainBike);
                    this.setTranIconImage(train.IconList, this.imgFood, "food.gif", this.imgGryFood, ImageResource.TrainFood);
                    this.setTranIconImage(train.IconList, this.imgMood, "mood.gif", this.imgGryMood, ImageResource.TrainMood);
                    this.setTranIconImage(train.IconList, this.imgPeople, "people.gif", this.imgGryPeople, ImageResource.TrainPeople);
                    this.setTranIconImage(train.IconList, this.imgEveryday, "everyday.gif", this.imgGryEveryday, ImageResource.TrainEveryday);
                }
                else
                {
                    this.imgAddtrain.Visible = false;
                    this.imgBike.Visible = false;
                    this.imgFood.Visible = false;
                    this.imgMood.Visible = false;
                    this.imgPeople.Visible = false;
                    this.imgEveryday.Visible = false;
                }
            }
            else
            {
                // A value that is not a Train clears the text but leaves the icon buttons as the
                // last bind set them.
                this.label1.Text = string.Empty;
                this.label2.Text = string.Empty;
            }
        }

        protected override void InitControl()
        {
            base.InitControl();
            base.Bounds = new Rectangle(0, 0, 240, 50);
            FluidLabel label = new FluidLabel("", 3, 7, 240, 20)
            {
                Anchor = ((AnchorStyles.Right | AnchorStyles.Left) | (AnchorStyles.Bottom | AnchorStyles.Top))
            };

            label1 = label;
            this.label1.Font = new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
            base.Controls.Add(this.label1);
            // label2 is 105 pixels wide, and the icon strip starts one pixel to its right.
            FluidLabel label2 = new FluidLabel("", 3, this.label1.Bottom + 5, 105, 20);
            label2.Anchor = ((AnchorStyles.Right | AnchorStyles.Left) | (AnchorStyles.Bottom | AnchorStyles.Top));
            label2.ForeColor = System.Drawing.Color.Red;
            this.label2 = label2;
            this.label2.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            base.Controls.Add(this.label2);
            // The grey images are loaded separately from the ImageResource.Train* images shown by
            // default. The (Bitmap) casts below throw InvalidCastException if getImage returns
            // another Image type.
            this.imggGryAddtrain = ImageResource.getImage("addtrain.gif");
            this.imgGryBike = ImageResource.getImage("bike.gif");
            this.imgGryFood = ImageResource.getImage("food.gif");
            this.imgGryMood = ImageResource.getImage("mood.gif");
            this.imgGryPeople = ImageResource.getImage("people.gif");
            this.imgGryEveryday = ImageResource.getImage("everyday.gif");
            MobileImage.InvertGrey((Bitmap)this.imggGryAddtrain);
            MobileImage.InvertGrey((Bitmap)this.imgGryBike);
            MobileImage.InvertGrey((Bitmap)this.imgGryFood);
            MobileImage.InvertGrey((Bitmap)this.imgGryMood);
            MobileImage.InvertGrey((Bitmap)this.imgGryPeople);
            MobileImage.InvertGrey((Bitmap)this.imgGryEveryday);
            // label1 spans y 7 to 27, so the second line and the icons sit at y 32. label2 ends at
            // x 108, so the six buttons start at x 109, 130, 151, 172, 193 and 214, and the last
            // ends at 234 inside the 240-pixel row.
            int y = this.label1.Bottom + 5;
            int x = this.label2.Right + 1;
            // From left to right the strip is everyday, people, addtrain, bike, food and mood.
            // Each button's x is its left neighbour's Right plus one, so reordering them means
            // changing which Right each one reads.
            this.imgEveryday = new FluidButton("", x, y, 20, 20);
            this.imgEveryday.Alignment = StringAlignment.Near;
            this.imgEveryday.Anchor = AnchorStyles.None;
            this.imgEveryday.Image = ImageResource.TrainEveryday;
            // The buttons are disabled and serve to show their images in the strip.
            this.imgEveryday.Enabled = false;
            this.imgEveryday.Shape = ButtonShape.Ellipse;
            base.Controls.Add(this.imgEveryday);
            this.imgPeople = new FluidButton("", this.imgEveryday.Right + 1, y, 20, 20);
            this.imgPeople.LineAlignment = StringAlignment.Center;
            this.imgPeople.Alignment = StringAlignment.Near;
            this.imgPeople.Anchor = AnchorStyles.None;
            this.imgPeople.Image = ImageResource.TrainPeople;
            this.imgPeople.Enabled = false;
            this.imgPeople.Shape = ButtonShape.Ellipse;
            base.Controls.Add(this.imgPeople);
            this.imgAddtrain = new FluidButton("", this.imgPeople.Right + 1, y, 20, 20);
            this.imgAddtrain.LineAlignment = StringAlignment.Center;
            this.imgAddtrain.Alignment = StringAlignment.Near;
            this.imgAddtrain.Anchor = AnchorStyles.None;
            this.imgAddtrain.Image = ImageResource.TrainAddtrain;
            this.imgAddtrain.Enabled = false;
            this.imgAddtrain.Shape = ButtonShape.Ellipse;
            base.Controls.Add(this.imgAddtrain);
            this.imgBike = new FluidButton("", this.imgAddtrain.Right + 1, y, 20, 20);
            this.imgBike.LineAlignment = StringAlignment.Center;
            this.imgBike.Alignment = StringAlignment.Near;
            this.imgBike.Anchor = AnchorStyles.None;
            this.imgBike.Image = ImageResource.TrainBike;
            this.imgBike.Enabled = false;
            this.imgBike.Shape = ButtonShape.Ellipse;
            base.Controls.Add(this.imgBike);
            this.imgFood = new FluidButton("", this.imgBike.Right + 1, y, 20, 20);
            this.imgFood.LineAlignment = StringAlignment.Center;
            this.imgFood.Alignment = StringAlignment.Near;
            this.imgFood.Anchor = AnchorStyles.None;
            this.imgFood.Image = ImageResource.TrainFood;
            this.imgFood.Enabled = false;
            this.imgFood.Shape = ButtonShape.Ellipse;
            base.Controls.Add(this.imgFood);
            this.imgMood = new FluidButton("", this.imgFood.Right + 1, y, 20, 20);
            this.imgMood.LineAlignment = StringAlignment.Center;
            this.imgMood.Alignment = StringAlignment.Near;
            this.imgMood.Anchor = AnchorStyles.None;
            this.imgMood.Image = ImageResource.TrainMood;
            this.imgMood.Enabled = false;
            this.imgMood.Shape = ButtonShape.Ellipse;
            base.Controls.Add(this.imgMood);
        }

        public TWRailwayTimeTableListBox listBox
        {
            get { return _listBox; }
            set { _listBox = value; }
        }

        /// <summary>
        /// Picks the coloured image when the train's IconList names sTargetIcon and the grey one
        /// otherwise. Each call therefore overwrites whatever image the button showed for the
        /// previous bind.
        /// </summary>
        private void setTranIconImage(IList<TrainIconType> listSource, FluidButton obtnImg, string sTargetIcon, Image imgGrySource, Image imgSource)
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

        private string getTrainType(string sType)
        {
            // null, empty and "--" all count as no train type and give an empty string. Anything
            // else is wrapped, so "X" gives "(X)".
            if ((sType == null || sType == "" || sType == "--"))
            {
                return string.Empty;
            }

            return "(" + sType + ")";
        }

        #region
        private FluidLabel label1;
        private FluidLabel label2;
        private FluidLabel lblpoint;
        private FluidButton imgAddtrain;
        private FluidButton imgBike;
        private FluidButton imgFood;
        private FluidButton imgMood;
        private FluidButton imgPeople;
        private FluidButton imgTaro;
        private FluidButton imgEveryday;
        /// <summary>
        /// Grey counterparts of the icon images, filled in InitControl and passed to
        /// setTranIconImage for icons that a train's IconList does not name.
        /// </summary>
        private Image imggGryAddtrain;
        private Image imgGryBike;
        private Image imgGryFood;
        private Image imgGryMood;
        private Image imgGryPeople;
        private Image imgGryTaro;
        private Image imgGryEveryday;
        #endregion 
    }
}
