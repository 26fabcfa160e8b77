/*
 * Ram siege that tilts its model every frame to follow the terrain slope between two sample
 * points, chops trees on every think and stops its animator on death.
 */
using UnityEngine;

public class Ram : SiegeBase
{

    [SerializeField] Transform m_slopePos1 = null;
    [SerializeField] Transform m_slopePos2 = null;

    [SerializeField] Transform m_ramModel = null;


    Vector3 m_baseLocalEuler;

    public override void OnEnable()
    {
        base.OnEnable();
        // The authored euler angles are captured once, so x and y keep their values and only z is
        // driven.
        m_baseLocalEuler = m_ramModel.localEulerAngles;
    }

    protected override void Update()
    {
        base.Update();

        float h1 = TerrainEditor.instance.terrain.SampleHeight(m_slopePos1.position);
        float h2 = TerrainEditor.instance.terrain.SampleHeight(m_slopePos2.position);

        Vector3 p1 = new Vector3(m_slopePos1.position.x, h1, m_slopePos1.position.z);
        Vector3 p2 = new Vector3(m_slopePos2.position.x, h2, m_slopePos2.position.z);

        Vector3 deltaPos = p1 - p2;

        Vector3 localDeltapos = transform.InverseTransformVector(deltaPos);

        // Both points are moved onto the terrain surface, and their difference is taken into the
        // ram's local space; the angle of its z-y projection from the local forward axis becomes
        // the model's z rotation.
        float angle = HandyFunctions.AngleBetweenVector(new Vector2(1, 0), new Vector2(localDeltapos.z, localDeltapos.y));

        m_baseLocalEuler.z = angle;
        m_ramModel.localEulerAngles = m_baseLocalEuler;
    }
    protected override void Die()
    {
        base.Die();
        m_unityAnimator.enabled = false;
    }
    protected override void Think()
    {
        base.Think();
        ChopTreesInRadius();
    }
    public override NearBuildingPositionType nearBuildingPositionType { get { return NearBuildingPositionType.RAM; } }
}
