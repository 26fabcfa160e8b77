using System.Collections.Generic;

/// <summary>
/// A barrack: the recruits queued there train until they are done.
/// </summary>
public class MilitaryBuilding : BaseBuilding
{
    List<RecruitData> m_recruitsQue = new List<RecruitData>();

    public void AddRecruitInQue(RecruitData recruitData)
    {
        m_recruitsQue.Add(recruitData);
    }

    public void RemoveRecruitFromQue(RecruitData recruitData)
    {
        m_recruitsQue.Remove(recruitData);
    }

    public bool HaveRecruitInQue(RecruitData recruitData)
    {
        return m_recruitsQue.Contains(recruitData);
    }
}
