using UnityEngine;

/// <summary>
/// The ring that marks the actor whose information is shown. It is pooled; ShowOnActor puts it on
/// an actor (a floor, a balloon or a magic), Hide takes it away again when that actor goes.
/// </summary>
public class ActorSelectorUI : MonoBehaviour
{
    private const string POOL_KEY = "MenuElement/Game/Common/ActorSelector";

    private static ActorSelectorUI m_instance;

    private object m_actor;

    /// <summary>
    /// Marks the actor at the world position; offset is the ring's distance from the centre. A
    /// magic is marked on its own depth, an enemy on the depth of the ring.
    /// </summary>
    public static void ShowOnActor(object actor, bool isMagic, Vector3 position, float offset)
    {
        if (m_instance == null)
        {
            m_instance = PoolKit.ResPool(POOL_KEY).SpawnMono<ActorSelectorUI>();
            if (m_instance == null)
                return;
        }
        m_instance.m_actor = actor;
        m_instance.gameObject.SetActive(true);
        Transform trans = m_instance.transform;
        trans.position = new Vector3(position.x, position.y, isMagic ? position.z : trans.position.z);
        float size = offset * 2f;
        trans.localScale = new Vector3(size, size, 1f);
    }

    /// <summary>
    /// Takes the ring away if it marks this actor.
    /// </summary>
    public static void Hide(object actor)
    {
        if (m_instance == null || m_instance.m_actor != actor)
            return;
        m_instance.m_actor = null;
        PoolKit.ResPool(POOL_KEY).Return(m_instance.gameObject);
        m_instance = null;
    }
}
