/*
 * Fills a store entry's icon, title, price and description from a StoreItem's product.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VisualStoreItem : MonoBehaviour
{
    [SerializeField]
    private RawImage productIcon;
    [SerializeField]
    private TextMeshProUGUI txtTitle;
    [SerializeField]
    private TextMeshProUGUI txtPrice;
    [SerializeField]
    private TextMeshProUGUI txtDescription;

    public void Init(StoreItem si)
    {
        productIcon.texture = si.productIcon;

        String productTitle = si.product._title;
        if (productTitle.LastIndexOf("(", StringComparison.Ordinal) != -1)
        {
            // Cuts at the last opening parenthesis and drops the one character before it; e.g.
            // "Gems (Pack)" has it at index 5, leaving "Gems".
            productTitle = productTitle.Substring(0, productTitle.LastIndexOf("(", StringComparison.Ordinal) - 1);
        }

        txtTitle.text = productTitle;
        txtPrice.text = si.product._price;
        txtDescription.text = si.product._description;
    }
}
