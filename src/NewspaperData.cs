/*
 * Unity asset, created from the asset menu, that holds a newspaper's headline text ID and image
 * reference, set in the inspector and exposed read-only.
 */
using UnityEngine;
using Framework.Core;
using Framework.Localization;

/// <summary>
/// 新聞の表示データ。
/// </summary>
[CreateAssetMenu( fileName = "NewspaperData", order = 0 )]
public class NewspaperData : ScriptableObject {

    #region PRIVATE_VARIABLES
    // 見出しのテキスト。
    [SerializeField]
    private TextID title;

    // 新聞の画像。
    [SerializeField]
    private TextureReference newspaperImage;
    #endregion PRIVATE_VARIABLES

    #region PUBLIC_VARIABLES
    /// <summary>
    /// Getter only, so other code can read the serialized values but not change them.
    /// </summary>
    public TextID Title { get { return title; } }
    public TextureReference NewspaperImage { get { return newspaperImage; } }
    #endregion PUBLIC_VARIABLES

    // 新聞の種類。
    public enum NewspaperItems : int {
        /// <summary>
        /// Explicit values keep each name tied to its integer.
        /// </summary>
        Escaped = 0,
        Fled = 1,
        Captured = 2,
    }
}
