/*
 * Keeps a pool of bullets for one spell. Awake creates countBullets children, and Shoot takes a
 * pooled bullet or creates a new one, then activates it. Each finished bullet goes back to the
 * pool and is forwarded through CallBackFinish with its outcome.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSpell : MonoBehaviour {

    Chars _charID;

    public Spells spellID;

    public bool isEnemy;
    
    public GameObject prefabBullet;

    public float power;

    public int countBullets;

    public float bulletInterval;

    List<ItemBullet> _arrayLib;
    List<ItemBullet> _arrayLive;
    public System.Action <BulletCallBack, ItemBullet>CallBackFinish;

    void Awake()
    {
        Init();
    }
    

    public void Init()
    {
        _arrayLive = new List<ItemBullet>();
        _arrayLib = new List<ItemBullet>();
        ItemBullet itemBullet;
        for (int i = 0; i < countBullets; i++) {
            itemBullet = CreateBullet();
            _arrayLib.Add(itemBullet);
        }
    }

    public void SetCharID(Chars charID) {
        _charID = charID; 
    }

    ItemBullet CreateBullet()
    {
        GameObject go = Instantiate(prefabBullet, transform);
        go.transform.position = Vector3.zero;
        ItemBullet itemBullet = go.GetComponent<ItemBullet>();
        itemBullet.callBackBullet += CallBackBullet;
        return itemBullet;
    }


    public void Shoot(float angle, Vector3 vec3)
    {
        ItemBullet itemBullet;
        // Bullets are taken from the front of the pool. An extra power-shot bullet is created on
        // demand and stays pooled after it finishes.
        if (0 < _arrayLib.Count) {
            itemBullet = _arrayLib[0];
            _arrayLib.RemoveAt(0);
        } else {
            itemBullet = CreateBullet();
        }
        _arrayLive.Add(itemBullet);
        itemBullet.SetCharID(_charID);
        itemBullet.Activate(angle, power, vec3, spellID, isEnemy);
    }

    /// <summary>
    /// The bullet returns to the pool before the owner is told, so the owner can fire again at
    /// once.
    /// </summary>
    public void CallBackBullet(BulletCallBack outcome, ItemBullet itemBullet)
    {
        _arrayLive.Remove(itemBullet);
        _arrayLib.Add(itemBullet);
        if (CallBackFinish != null) {
            CallBackFinish(outcome, itemBullet);
        }
    }
}
