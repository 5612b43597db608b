/*
 * Declares three inspector-serialized share values, an image, a message and a link, on a
 * NPDisabledFeatureDemo subclass.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class TwitterDemo : NPDisabledFeatureDemo
	{
		#region Fields

		[SerializeField]
		private 	Texture2D	m_shareImage;
		[SerializeField]
		private 	string		m_shareMessage		= "this is what I wanted to share";
		[SerializeField]
		private 	string		m_shareURL			= "http://www.voxelbusters.com";

		#endregion
	}
}
