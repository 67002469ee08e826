/*
 * Marks a slot as holding a usable weapon: gunshwith skips slots whose IsWeaponActive is false,
 * and m_InitialActiveState turns it on at Start.
 */
using UnityEngine;

public class HasWeapon:MonoBehaviour
{
    public bool m_IsWeaponActive;
    public bool m_InitialActiveState;

    public void Start()
    {
        if (m_InitialActiveState)
        {
            IsWeaponActive = true; 
        }
    }

    public bool IsWeaponActive { get { return m_IsWeaponActive; } set { m_IsWeaponActive = value; } }


}
