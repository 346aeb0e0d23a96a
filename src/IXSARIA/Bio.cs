/*
 * Defines a hero biography asset that holds an icon, a set of textures, text IDs for the bio and
 * the hero name, and a filter value. It exposes them through read-only accessors.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu]
    public class Bio : ScriptableObject
    {
        [SerializeField]
        private TextureReference bioIcon;

        [SerializeField]
        private TextureReference[] texture;

        [SerializeField] 
        private TextID bioTextID;
        
        [SerializeField] 
        private TextID heroNameTextID;

        [SerializeField]
        private BioFilter filter;

        /// <summary>
        /// No bounds check is done. The index must be in the range from 0 to GetTextureCount() - 1,
        /// or the array access throws.
        /// </summary>
        public TextureReference GetTexture(int index)
        {
            return texture[index];
        }

        public int GetTextureCount()
        {
            return texture.Length;
        }

        /// <summary>
        /// Both text getters return the TextID's ToString result.
        /// </summary>
        public string GetText()
        {
            return bioTextID.ToString();
        }
        
        public string GetHeroName()
        {
            return heroNameTextID.ToString();
        }

        public BioFilter Filter
        {
            get { return filter; }
        }

        public TextureReference BioIcon
        {
            get { return bioIcon; }
        }
    }
}
