/*
 * Controls one player tank: it takes an enemy from AISpawnHandler, turns toward it and fires its
 * gun handlers, and it also fires at whatever its forward raycast hits within attackDistance. The
 * upgrade level currentUpgarde runs from 0 to maxUpgrade and indexes the range, fire delay,
 * damage, repair cost, sprite and weapon sound arrays; SetProperties pushes the current level's
 * values to the gun handlers. Upgrade, repair and sell spend or refund gems in GameData and report
 * through GameManager, while death or sale frees the TankSlot and hides the tank and its health
 * bar.
 */
using UnityEngine;
using System.Collections;

public class Strick_Player : MonoBehaviour
{

    public HealthHandler _healthHandler;
    public Strick_PlayerBullet[] _bulleHandler;
    public TankSlot currenSlot;
    [HideInInspector]
    public int currentUpgarde;

    /// <summary>
    /// One entry per upgrade level 0 to 2; a different maxUpgrade needs matching lengths here, in
    /// upgradeSprite and in weaponSource.
    /// </summary>
    public float[] upgradeRange = new float[] { 3f, 4.8f, 8f };
    public float[] bulletFireTimes = new float[] { .4f, .4f, .45f };
    public float[] bulletDamagePower = new float[] { 10f, 20f, 30f };

    public int sellPrice = 50;

    int maxUpgrade = 2;//Count - 1
    /// <summary>
    /// Indexed by the current level, so going from 0 to 1 costs 50 and from 1 to 2 costs 50;
    /// entries from index 2 on are not reached because upgrading stops at maxUpgrade.
    /// </summary>
    int[] upgradeCost = new int[] { 50, 50, 80, 90, 0 };
    /// <summary>
    /// Repair costs 50, 100 or 150 gems at levels 0, 1 and 2.
    /// </summary>
    int[] repairCost = new int[] { 50, 100, 150, 200 };
    public AudioSource[] weaponSource;

    public GameObject[] upgradeSprite;

    bool isDie;
    public bool CanUpgradable()
    {
        if (currentUpgarde >= maxUpgrade) return false;
        return true;
    }

    void DisableAllSprites()
    {
        foreach (var item in upgradeSprite)
        {
            item.SetActive(false);
        }
    }

    public int GetUpgradeCost()
    {
        if (!CanUpgradable()) return 0;
        return upgradeCost[currentUpgarde];
    }

    public int GetRepairCost()
    {
        return repairCost[currentUpgarde];
    }

    /// <summary>
    /// Hides the tank's parent object and health bar, frees the slot for another tank and refunds
    /// sellPrice gems at any level.
    /// </summary>
    public void OnSell()
    {
        transform.parent.gameObject.SetActive(false);
        _healthHandler.gameObject.SetActive(false);
        currenSlot.isOccupied = false;
        GameData.SetGems(GameData.GetGems() + sellPrice);
        GameManager.instance.UpdateInGameText();
        GameManager.instance.sellClip.Play();
        GameManager.instance.OnCloseUpgradePage();
    }

    /// <summary>
    /// The level cap is checked before the gem balance. Example: at level 0 with 120 gems it pays
    /// 50, leaving 70, moves to level 1, and SetProperties sets range 4.8 and damage 20.
    /// </summary>
    public void OnUpgradTank()
    {
        if (!CanUpgradable())
        {
            GameManager.instance.OnClick();
            GameManager.instance.ShowPopUp(GameManager.instance.popUp_upgradeReached, false);
            return;
        }

        if (GameData.GetGems() < upgradeCost[currentUpgarde])
        {
            GameManager.instance.OnClick();
            GameManager.instance.ShowPopUp(GameManager.instance.popUp_gemsInsuff, false);
            return;
        }

        GameData.SetGems(GameData.GetGems() - upgradeCost[currentUpgarde]);
        GameManager.instance.UpdateInGameText();
        GameManager.instance.upgradeClip.Play();
        currentUpgarde++;
        SetProperties();
        GameManager.instance.OnCloseUpgradePage();
    }

    void SetProperties()
    {
        DisableAllSprites();
        upgradeSprite[currentUpgarde].SetActive(true);
        attackDistance = upgradeRange[currentUpgarde];
        foreach (var item in _bulleHandler)
        {
            item.attackDelay = bulletFireTimes[currentUpgarde];
            item.damagePower = bulletDamagePower[currentUpgarde];
        }
    }

    /// <summary>
    /// Repair is refused only when health is exactly 100; otherwise it pays the current level's
    /// repair cost and restores health to 100.
    /// </summary>
    public void OnRepairTank()
    {
        if (_healthHandler.currentHealth == 100)
        {
            GameManager.instance.OnClick();
            GameManager.instance.ShowPopUp(GameManager.instance.popUp_IsHealthyTank, false);
            return;
        }

        if (GameData.GetGems() < repairCost[currentUpgarde])
        {
            GameManager.instance.OnClick();
            GameManager.instance.ShowPopUp(GameManager.instance.popUp_gemsInsuff, false);
            return;
        }

        _healthHandler.currentHealth = 100;
        GameData.SetGems(GameData.GetGems() - repairCost[currentUpgarde]);
        GameManager.instance.UpdateInGameText();
        GameManager.instance.repairClip.Play();
        GameManager.instance.OnCloseUpgradePage();
    }

    void Start()
    {
        SetProperties();
    }

    /// <summary>
    /// Hits are ignored once dead. A surviving hit shows the health bar; a killing hit frees the
    /// slot, hides the tank and bar, and plays the explosion at this object.
    /// </summary>
    public void OnDamageGet(float damageVal)
    {
        if (isDie) return;
        _healthHandler.DamageGet(damageVal, out isDie);
        if (isDie)
        {
            currenSlot.isOccupied = false;
            transform.parent.gameObject.SetActive(false);
            _healthHandler.gameObject.SetActive(false);
            GameManager.instance.PlayExploidClip();
            GameManager.instance.LoadExplosionAt(gameObject, "T");
        }
        else
        {
            _healthHandler.gameObject.SetActive(true);

        }
    }

    public Transform _target;
    public LayerMask layerMask;
    [Range(0.01f, 10f)]
    public float attackDistance;
    public GameObject rayPoint;
    bool stopForAttacking;

    enum FacingDirection { UP = 270, DOWN = 90, LEFT = 180, RIGHT = 0 }
    /// <summary>
    /// The raycast runs first each frame; when it hits, stopForAttacking keeps the target branch
    /// below from starting another shot that frame. A missing, inactive or dead target is replaced
    /// through AISpawnHandler.
    /// </summary>
    void Update()
    {
        GenerateRay();

        if (_target == null || _target.gameObject.activeInHierarchy == false)
        {
            AISpawnHandler.instance.CheckForTarget(out _target, this.gameObject);
        }
        else if (_target != null && _target.GetComponent<Strike_AI>().isDie)
        {
            AISpawnHandler.instance.CheckForTarget(out _target, this.gameObject);
        }
        else
        {
            float currentTragetDistance = Vector3.Distance(transform.position, _target.position);
            // A new ShootKnow coroutine can start every frame; the attackDelay check in each gun
            // handler limits how often a bullet actually leaves.
            if (!stopForAttacking)
                StartCoroutine(ShootKnow(currentTragetDistance, _target.gameObject));

            LookAt2D(_target.transform, 17, FacingDirection.RIGHT);
        }

    }

    /// <summary>
    /// Rotates about the z axis toward the target, easing by theSpeed times deltaTime each frame,
    /// with the facing value subtracted as an angle offset. Example: a target straight above gives
    /// 90 degrees, which stays 90 with RIGHT and becomes -180 with UP.
    /// </summary>
    void LookAt2D(Transform theTarget, float theSpeed, FacingDirection facing)
    {
        Vector3 dir = theTarget.position - transform.position;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        angle -= (int)facing;
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * theSpeed);
    }

    /// <summary>
    /// Calls each gun handler in turn, 0.1 s apart.
    /// </summary>
    IEnumerator ShootKnow(float dis, GameObject obj)
    {
        foreach (var item in _bulleHandler)
        {
            yield return new WaitForSeconds(0.1f);
            item.HandleShoot(dis, obj);
        }
    }

    void GenerateRay()
    {
        // The direction is rayPoint's local right, scaled by attackDistance for the debug line;
        // the cast itself is limited to attackDistance on layerMask, and its target is the hit
        // collider's parent.
        Vector3 startRayPoint = rayPoint.transform.TransformDirection(Vector2.right) * attackDistance;
        Debug.DrawRay(rayPoint.transform.position, startRayPoint, Color.green);
        RaycastHit2D hit = Physics2D.Raycast(rayPoint.transform.position, startRayPoint, attackDistance, layerMask);
        if (hit.collider != null)
        {
            stopForAttacking = true;
            StartCoroutine(ShootKnow(hit.distance, hit.collider.transform.parent.gameObject));
        }
        else
        {
            stopForAttacking = false;
        }
    }

    private void OnEnable()
    {
        // A reactivated tank starts alive at full health. RequireReceiver logs an error if nothing
        // handles UpdateHealth.
        isDie = false;
        _healthHandler.currentHealth = 100;
        _healthHandler.SendMessage("UpdateHealth", SendMessageOptions.RequireReceiver);
        // The health bar stays hidden until the first surviving hit.
        _healthHandler.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        _healthHandler.gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies the clip of the weaponSource entry for the current level onto the bullet's
    /// AudioSource; this method does not call Play.
    /// </summary>
    public void PlayWeaponSound(GameObject _obj)
    {
        _obj.GetComponent<AudioSource>().clip = weaponSource[currentUpgarde].clip;
    }
}
