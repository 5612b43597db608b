/*
 * Holds the layout values and cached contact data for an address book demo screen. It derives from
 * NPDisabledFeatureDemo and adds no methods.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.Utility.UnityGUI.MENU;

namespace VoxelBusters.NativePlugins.Demo
{
    public class AddressBookDemo : NPDisabledFeatureDemo
    {
        #region Fields

        private float m_eachColumnWidth             = 0;
        private float m_eachRowHeight               = 150;
        private int   m_maxContactsToRender         = 50;
        
        private AddressBookContact[]    m_contactsInfo;
        private Texture[]               m_contactPictures;
        private GUIScrollView           m_contactsScrollView;

        #endregion
    }
}
