/*
 * Content item extended with thumbnail, body text, feature image and a typed link.
 */
using IXSARIA;

namespace IXSARIA
{
    public class NewsItemData : ContentItemData
    {
        public string thumbnail;
        public string body;
        public string featureImage;
        public string linkText;
        public string linkUrl;
        public string linkType;
    }
}
