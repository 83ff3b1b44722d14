using UnityEngine;

public class TestObjectStatus : MonoBehaviour
{
    ObjectStatus m_status;
    // Use this for initialization
    void Start()
    {
        // The component is both source and target, so the status ends after 10 seconds or when
        // this component is destroyed.
        m_status = ObjectStatusMaster.NewStatus<ObjectStatus>(this, this, 10f);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
