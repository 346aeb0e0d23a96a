/*
 * Holds one store product's data and grants it through Award. A booster item adds revives and
 * shows an alert. A blind bag item draws bags, stores them as pending and opens the bag view at
 * once. Other categories award nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using IXSARIA;
using Framework;
using Framework.Core;
using Framework.Localization;
using Framework.UI;

public class StoreItem : ScriptableObject
{
    [SerializeField]
    private string androidBundleID;
    [SerializeField]
    private string iosBundleID;

    public string bundleId
    {
        get
        {
            return androidBundleID;
        }
    }

    public GameProducts product;

    public StoreItemCategory category;

    public TextureReference productIcon;

    // Blind Bag Settings
    public LevelBlindBagGroup group;

    // Shared Blind Bag / Booster Settings
    public int amount;

    // OnDestroy
    void OnDestroy()
    {
        product = null;
    }

    public void Award()
    {
        if (category == StoreItemCategory.BOOSTERS)
        {
            Manager<BoosterInventoryManager>.Instance.AddBooster(BoostersType.REVIVES, amount);
            GenericAlertScreen.Pop(LocalizationManager.GetText("MissionResult", "Completed"), LocalizationManager.GetText("MissionResult", "Completed"), GenericAlertScreen.AlertType.GENERAL, false);
        }
        else if (category == StoreItemCategory.BLIND_BAG_PACKS)
        {
            var bags = new List<IXSARIA.BlindBagReward>();

            // Draws amount bags, one group draw each; zero or a negative amount gives an empty
            // list.
            for (int i = 0; i < amount; ++i)
            {
                IXSARIA.BlindBagReward bbr = Manager<RewardManager>.Instance.GetBlindBagFromGroup(group, false);
                bags.Add(bbr);
            }

            // The bags are recorded as pending and saved before the view shows them.
            Manager<UserManager>.Instance.AddPendingBlindBags(bags);
            Preference.Save();

            // Open it now!
            BlindBagViewInfo info = new BlindBagViewInfo(bags);
            UIManager.ShowView<BlindBag>(ViewLayers.Prompt, info);
        }
    }
}
