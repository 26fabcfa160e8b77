using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public interface ISelectable
{
    void Deselect();

    bool DoAction();

    void Highlight(bool val);

    bool IsCanBeSelected();

    void Select();
}
