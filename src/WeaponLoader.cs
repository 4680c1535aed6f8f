/// <summary>
/// Loads the "weapon" resource set through ResKeyIdxLoader, creating Res.Weapon entries and
/// returning them by string id or index.
/// </summary>
public class WeaponLoader : ResKeyIdxLoader
{
    public override void LoadAllData()
    {
        base.LoadAllData("weapon");
    }

    protected override Res.Data NewData()
    {
        return new Res.Weapon();
    }

    public Res.Weapon GetData(string id)
    {
        return GetResData(id) as Res.Weapon;
    }

    public Res.Weapon GetData(int resIdx)
    {
        return GetResData(resIdx) as Res.Weapon;
    }
}
