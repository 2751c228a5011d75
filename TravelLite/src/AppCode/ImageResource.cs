/*
 * Loads the UI's image files from a "Resources" folder beside the running assembly and keeps each
 * one in a static field once loaded. getImage builds the full path and loads the file through
 * MobileImage.FromFile. Each public property calls getImage with a fixed file name when its field
 * is null, and otherwise returns the stored Image. The only state is these static fields, which
 * every caller shares for the life of the process. No call order is needed, because each property
 * loads its image on demand.
 */
using System;
using System.Reflection;
using System.IO;

using System.Data.OleDb;

using TravelLiteLib;
using TravelLiteLib.AppCode;
using MobileUtility;
using System.Drawing;
using System.Net.NetworkInformation;

namespace TravelLite.AppCode
{
    /// <summary>
    /// 资源全局定义
    /// </summary>
    public static class ImageResource
    {
        /// <summary>
        /// Folder of the running assembly's first module; images are looked up in its "Resources"
        /// subfolder.
        /// </summary>
        private static string mobileAppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
        /// <summary>
        /// Folder name that getImage joins under mobileAppPath; changing it moves where every
        /// property looks for its file.
        /// </summary>
        private const string ImgCacheTemp = "Resources";




        /// <summary>
        /// Returns null when the file does not exist, and rethrows when the file exists but cannot
        /// be loaded.
        /// </summary>
        public static System.Drawing.Image getImage(string fileName)
        {
            // The nested Path.Combine calls give <app folder>\Resources\<fileName>, so
            // "everyday.gif" resolves to <app folder>\Resources\everyday.gif. fileName should be a
            // bare name, because Path.Combine discards the earlier parts when a later part is a
            // rooted path.
            string imgFile = Path.Combine(Path.Combine(mobileAppPath, ImgCacheTemp), fileName);
            System.Drawing.Image mobileImage;

            // If the file disappears between this check and the load below, the caller gets the
            // exception from the load and not null.
            if (File.Exists(imgFile))
            {
                try
                {
                    mobileImage = MobileImage.FromFile(imgFile);
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                    throw ex;
                }

                // The caching properties store this Image and hand it to every caller.
                return mobileImage;
            }
            // Nothing is logged here, so a missing resource shows up only as a null image where it
            // is used, for example as TWRailwayTrainIconTemplate's default icon.
            return null;

        }
        
        

        private static Image _checked24 = null;  

        private static Image _check24 = null;  
        
        private static Image _itemCheck16 = null;  

        private static Image _itemChecked16 = null;

        /// <summary>
        /// Each property below loads its file on first read and then keeps it in a static field. A
        /// missing file yields null, which is not cached, so every later read checks the disk
        /// again.
        /// </summary>
        public static Image TrainEveryday
        {
            get
            {
                // Null marks "not loaded yet", so this property cannot remember that its file was
                // missing and calls getImage again on each read until the file appears.
                if (_imgEveryday == null)
                {
                    _imgEveryday = getImage("everyday.gif");
                }

                // Every reader of TrainEveryday gets this same Image object, so disposing or
                // altering it through one caller affects all the others.
                return _imgEveryday;
            }
        }

        private static Image _imgEveryday = null;

        public static Image TrainTaro
        {
            get
            {
                if (_imgTaro == null)
                {
                    _imgTaro = getImage("taro.jpg");
                }

                return _imgTaro;
            }
        }


        private static Image _imgTaro = null;

        public static Image TrainPeople
        {
            get
            {
                if (_imgPeople == null)
                {
                    _imgPeople = getImage("people.gif");
                }

                return _imgPeople;
            }
        }
        
        private static Image _imgPeople = null;

        public static Image TrainMood
        {
            get
            {
                if (_imgMood == null)
                {
                    _imgMood = getImage("mood.gif");
                }

                return _imgMood;
            }
        }

        private static Image _imgMood = null;

        public static Image TrainFood
        {
            get
            {
                if (_imgFood == null)
                {
                    _imgFood = getImage("food.gif");
                }

                return _imgFood;
            }
        }

        private static Image _imgFood = null;

        public static Image TrainAddtrain
        {
            get
            {
                if (_imgAddtrain == null)
                {
                    _imgAddtrain = getImage("addtrain.gif");
                }

                return _imgAddtrain;
            }
        }
        private static Image _imgAddtrain = null;


        public static Image TrainBike
        {
            get
            {
                if (_imgBike == null)
                {
                    _imgBike = getImage("bike.gif");
                }

                return _imgBike;
            }
        }

        private static Image _imgBike = null;  


        private static Image _serch24 = null;

        private static Image _minus = null;
 

        /// <summary>
        /// The file names do not follow the property names: Reload reads undo24.bmp and AddNew
        /// reads untitled1.png. When swapping images, go by these strings and not by the property
        /// names.
        /// </summary>
        public static Image Reload
        {
            get
            {
                if (_reload == null)
                {
                    _reload = getImage("undo24.bmp");
                }

                return _reload;
            }
        }
        private static Image _reload = null;        
        
        public static Image AddNew
        {
            get
            {
                if (_addnew == null)
                {
                    _addnew = getImage("untitled1.png");
                }

                return _addnew;
            }
        }
        
        private static Image _addnew = null;

        private static Image _funBtn01 = null;
        
        /// <summary>
        /// FunBtn01 to FunBtn04 read 01.gif to 04.gif from the same Resources folder, and each
        /// caches its own image in its own field.
        /// </summary>
        public static Image FunBtn01
        {
            get
            {
                if (_funBtn01 == null)
                {
                    _funBtn01 = getImage("01.gif");
                }

                return _funBtn01;
            }
        }

        private static Image _funBtn02 = null;
        public static Image FunBtn02
        {
            get
            {
                if (_funBtn02 == null)
                {
                    _funBtn02 = getImage("02.gif");
                }

                return _funBtn02;
            }
        }

        private static Image _funBtn03 = null;
        
        public static Image FunBtn03
        {
            get
            {
                if (_funBtn03 == null)
                {
                    _funBtn03 = getImage("03.gif");
                }

                return _funBtn03;
            }
        }
        private static Image _funBtn04 = null;
        
        public static Image FunBtn04
        {
            get
            {
                if (_funBtn04 ==null)
                {
                    _funBtn04 = getImage("04.gif");
                }

                return _funBtn04;
            }
        }


        private static Image _help24 = null;

        private static Image _demoBookEmptyS = null;

        /// <summary>
        /// Reads DemoEmpty.jpg, the only JPEG here besides taro.jpg, and uses the same lazy
        /// null-checked caching as the other properties.
        /// </summary>
        public static Image DemoBookEmptyS
        {
            get
            {
                if (_demoBookEmptyS == null)
                {
                    _demoBookEmptyS = getImage("DemoEmpty.jpg");
                }

                return _demoBookEmptyS;
            }
        }

        /// <summary>
        /// The backing field _minus is declared further up the class and not next to this property,
        /// so look there when renaming or resetting it.
        /// </summary>
        public static Image Minus
        {
            get
            {
                if (_minus == null)
                {
                    _minus = getImage("minus.png");
                }

                return _minus;
            }
        }

        private static Image _myFav = null;
    }
}
