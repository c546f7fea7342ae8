/*
 * Shop entry that holds an offer id; BuySelf passes the id to the PDAShopManager singleton.
 */
using UnityEngine;

public class Offer : MonoBehaviour
{
    public int id;
    public bool isActive;

    public void Init(int id, bool isActive)
    {
        this.id = id;
        this.isActive = isActive;
    }

    public void BuySelf()
    {
        PDAShopManager.Instance.Buy(id);
    }
}
