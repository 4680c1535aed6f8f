/*
 * Particle effect that destroys its GameObject through ResourceMgr once its main system is no
 * longer alive. It can move child renderers to a named sorting layer and recolour its systems.
 * Init is an empty virtual hook.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
    public string _sortingLayerName;
    public ParticleSystem ps;
    public ParticleSystem[] _childrenPs;
    public ParticleSystem[] _secondChildrenPs;

    public virtual void Init(InputEffectData[] inputDatas, VoidCallback voidCb)
    {

    }

    void Awake()
    {
        // An empty name keeps the prefab's sorting layers. Only _childrenPs is moved, not ps or
        // _secondChildrenPs.
        if (string.IsNullOrEmpty(_sortingLayerName))
        {
            return;
        }

        for (int i = 0; i < _childrenPs.Length; i++)
        {
            _childrenPs[i].GetComponent<Renderer>().sortingLayerName = _sortingLayerName;
        }
    }

    void Update()
    {
        // IsAlive() counts child systems by default, so the object stays until they have all
        // finished. A missing ps means the object is never removed here.
        if (ps != null && !ps.IsAlive())
        {
                
            ResourceMgr.DestroyGameObj(gameObject);
        }
    }

    public void SetStartColor(Color color, string secondColorStr = null)
    {
        // The main system may be unassigned, as Update allows.
        if (ps != null)
            SetStartColor(ps, color);

        for (int i = 0; i < _childrenPs.Length; i++)
        {
            SetStartColor(_childrenPs[i], color);
        }

        // With a hex string, every second-group system gets the converted colour. With null or
        // empty, they are deactivated instead.
        for (int i = 0; i < _secondChildrenPs.Length; i++)
        {     
            if (!string.IsNullOrEmpty(secondColorStr))
            {
                Color secondColor = CommonUtil.ConvertHexToColor(secondColorStr);
                SetStartColor(_secondChildrenPs[i], secondColor);
            }
            else
            {
                _secondChildrenPs[i].gameObject.SetActive(false);
            }                 
        }
    }

    void SetStartColor(ParticleSystem ps, Color color)
    {
        // MainModule is a struct, but its setters write through to the system, so assigning on
        // this local copy takes effect.
        ParticleSystem.MainModule main = ps.main;
        main.startColor = new ParticleSystem.MinMaxGradient(color);
    }
}
