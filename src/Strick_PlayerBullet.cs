/*
 * Fires pooled P_Bullet copies of a template from bulletPoint, at most once per attackDelay
 * seconds, setting damage and target on each shot. Strick_Player sets attackDelay and damagePower
 * for each upgrade level and calls HandleShoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class Strick_PlayerBullet : MonoBehaviour
{

    float lastFire;//need for assign  prev firetimming
    [Range(0, 100)]
    public float damagePower;
    public GameObject _target;
    [Range(0, 10)]
    public float attackDelay = 2;
    public Strick_Player _properties;

    public P_Bullet bullet;
    public List<P_Bullet> _availablebullets = new List<P_Bullet>();
    public GameObject bulletPoint;

    int _availableBulletIndex;

    void Start()
    {

    }
    void Update()
    {
    }
    public void HandleShoot(float hitDistance, GameObject target)
    {
        // lastFire starts at 0, so the first shot is allowed once Time.time exceeds attackDelay,
        // and each later shot needs attackDelay seconds since the previous one. Without a
        // bulletPoint nothing fires.
        if (bulletPoint && Time.time > lastFire + attackDelay)
        {
            lastFire = Time.time;
            _target = target;
            Fire();
        }
    }

    void Fire()
    {
        if (!bullet) return;
        // Reuse starts only once the list holds at least 7 bullets and one of them is inactive;
        // otherwise a new copy is made and added, so the pool keeps growing while every bullet is
        // in flight. Example: with 7 bullets all flying, the next shot creates an eighth.
        if (_availablebullets.Count >= 7 && !IsAnyBulletActive(out _availableBulletIndex))
        {
            GameObject _tempGameObj = _availablebullets[_availableBulletIndex].transform.gameObject;
            _tempGameObj.transform.SetParent(bullet.transform.parent);
            _tempGameObj.transform.LoadPrefabProperties(bulletPoint.transform);
            _tempGameObj.transform.SetParent(bullet.transform.root);
            _tempGameObj.GetComponent<P_Bullet>().damageValue = damagePower;
            _tempGameObj.GetComponent<P_Bullet>().target = _target;
            _tempGameObj.SetActive(true);
            // Scale is reset after the move to the root, so the bullet matches the template's
            // local scale.
            _tempGameObj.transform.localScale = bullet.transform.localScale;

            _properties.PlayWeaponSound(_tempGameObj);
        }
        else
        {
            GameObject _tempGameObj = Instantiate(bullet.gameObject);
            _tempGameObj.transform.SetParent(bullet.transform.parent);
            _tempGameObj.transform.LoadPrefabProperties(bulletPoint.transform);
            _tempGameObj.transform.SetParent(bullet.transform.root);

            _properties.PlayWeaponSound(_tempGameObj);
            _tempGameObj.GetComponent<P_Bullet>().damageValue = damagePower;
            _tempGameObj.GetComponent<P_Bullet>().target = _target;
            _tempGameObj.SetActive(true);
            _tempGameObj.transform.localScale = bullet.transform.localScale;

            _availablebullets.Add(_tempGameObj.GetComponent<P_Bullet>());
        }
    }

    /// <summary>
    /// Returns false and the index of the first bullet whose isActive is false; returns true and -1
    /// when all are active or the list is empty.
    /// </summary>
    public bool IsAnyBulletActive(out int detectedBullet)
    {
        int bulletIndex = 0;
        foreach (P_Bullet item in _availablebullets)
        {
            if (!item.isActive)
            {
                detectedBullet = bulletIndex;
                return false;
            }
            bulletIndex++;
        }

        detectedBullet = -1;
        return true;
    }
}
