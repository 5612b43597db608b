/*
 * An empty cloud services demo that adds nothing to NPDisabledFeatureDemo.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.Utility.UnityGUI.MENU;

namespace VoxelBusters.NativePlugins.Demo
{    
    public class CloudServicesDemo : NPDisabledFeatureDemo
    {
    }
}
