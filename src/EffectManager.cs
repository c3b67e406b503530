/*
 * Spawns one-shot effect prefabs, loaded by name from Resources, and destroys each copy after
 * Utility.EffectLifeTime. PlayEffect does the work for the named effects, and PlayShootEffect
 * calls it with no parent. Other code reaches the component through the static Instance, which
 * Awake sets.
 */
using UnityEngine;

/// <summary>
/// Places one-shot effects from prefab/effect/&lt;EffectType&gt; and removes them once played.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public static EffectManager Instance;

    public enum EffectType
    {
        Pistol_Shoot,
        Bullet_SoftGround,
        HeadShootBloodOmni,
        HeadShootBloodDirectional,
        BodyShootBlood,
        BottleBroken,
        AppleBroken,
        KnifeShoot
    }

    void Awake()
    {
        Instance = this;
    }

    public void PlayEffect(EffectType type, Transform parent, Vector3 position, Quaternion rotation)
    {
        // The enum name becomes the file name, so BodyShootBlood loads
        // prefab/effect/BodyShootBlood, and renaming a value breaks its prefab lookup.
        GameObject effect = Instantiate(Resources.Load<GameObject>("prefab/effect/" + type));
        if (parent != null)
        {
            effect.transform.SetParent(parent);
        }
        effect.transform.position = position;
        effect.transform.rotation = rotation;
        Destroy(effect, Utility.EffectLifeTime);
    }

    public void PlayShootEffect(EffectType type, Vector3 position, Quaternion rotation)
    {
        PlayEffect(type, null, position, rotation);
    }

    public void PlayCoinBurst(int count, Vector3 position)
    {
        GameObject burst = Instantiate(Resources.Load<GameObject>("prefab/effect/CoinBurst"));
        burst.transform.position = position;
        Destroy(burst, Utility.EffectLifeTime);
    }
}
