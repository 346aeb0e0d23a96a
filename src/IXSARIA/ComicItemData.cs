/*
 * Content item extended with the URL of its comic.
 */
using IXSARIA;

namespace IXSARIA
{
    public class ComicItemData : ContentItemData
    {
        public string comicURL;
    }
}
