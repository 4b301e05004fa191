/*
 * A homing projectile taken from a pool: each frame it moves straight toward its target at
 * bulletSpeed units per second, and it deactivates itself once the target is missing, inactive or
 * marked dead. Deactivation clears isActive and the velocity, which is how the firing pool finds
 * it free for reuse.
 */
using UnityEngine;

public class P_Bullet : MonoBehaviour
{
    Rigidbody2D _rigid;
    public bool isActive;
    public float damageValue;
    public bool nonDestroyableByAI = false;
    public float bulletSpeed;

    public GameObject target;

    void Start()
    {
        _rigid = GetComponent<Rigidbody2D>();
        _rigid.velocity = transform.forward * bulletSpeed;
        _rigid.AddRelativeForce(Vector2.right * bulletSpeed * Time.deltaTime, ForceMode2D.Force);
    }
    private void Update()
    {
        if (target == null || target.gameObject.activeInHierarchy == false)
        {
            gameObject.SetActive(false);
        }
        else if (target != null && target.GetComponent<Strike_AI>().isDie == false)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, Time.deltaTime * bulletSpeed);

        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    void DisableAfter1Sec()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        isActive = true;
    }

    private void OnDisable()
    {
        isActive = false;
        ResetProperties();
    }
    void ResetProperties()
    {
        _rigid.velocity = Vector3.zero;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        switch (col.tag)
        {
            case "Enemy":
                // Damage goes to the Strike_AI on the hit collider's parent; bullets flagged
                // nonDestroyableByAI stay active and keep flying after the hit.
                col.transform.parent.GetComponent<Strike_AI>().OnDamageGet(damageValue);
                if (nonDestroyableByAI) return;
                gameObject.SetActive(false);
                break;
            // Anything tagged Collider stops the bullet.
            case "Collider":
                gameObject.SetActive(false);
                break;
        }
    }
}
