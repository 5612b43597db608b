// Stand-in for PicaVoxel, a voxel renderer that can't be had here: its Exploder (bursting a voxel
// model into pieces) draws nothing and only logs.
using UnityEngine;

namespace PicaVoxel
{
    public class Exploder : MonoBehaviour
    {
        public void Explode()
        {
            Debug.Log("PicaVoxel: " + name + " exploded");
        }
    }
}
