/// <summary>
/// What a selectable object supports: highlighting, selecting, deselecting and running its action.
/// </summary>
public interface ISelectable
{
    void Deselect();

    bool DoAction();

    void Highlight(bool val);

    bool IsCanBeSelected();

    void Select();
}
