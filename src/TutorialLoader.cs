/// <summary>
/// Loads the "tutorial" resource set through ResKeyIdxLoader, creating Res.Tutorial entries and
/// returning them by string id or index.
/// </summary>
public class TutorialLoader : ResKeyIdxLoader
{
    public override void LoadAllData()
    {
        base.LoadAllData("tutorial");
    }

    protected override Res.Data NewData()
    {
        return new Res.Tutorial();
    }

    public Res.Tutorial GetData(string id)
    {
        return GetResData(id) as Res.Tutorial;
    }

    public Res.Tutorial GetData(int resIdx)
    {
        return GetResData(resIdx) as Res.Tutorial;
    }
}
