/*
 * Plain data holder for a train icon entry with three string properties: ICON, an image name and a
 * description. It has no logic; [Serializable] marks it for runtime serialization.
 */
using System;

using System.Xml.Serialization;

namespace TravelLiteLib.ValueObject
{
    [Serializable]
    public class TrainIconType
    {
        private string _ICON;
        private string _ImageName;
        private string _Description;
        public string ICON
        {
            get { return _ICON; }
            set { _ICON = value; }
        }

        public string ImageName
        {
            get { return _ImageName; }
            set { _ImageName = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
    }
}
