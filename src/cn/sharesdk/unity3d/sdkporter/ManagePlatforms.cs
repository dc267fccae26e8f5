/*
 * A MonoBehaviour whose Start is empty, so attaching it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cn.sharesdk.unity3d.sdkporter 
{ 
	public class ManagePlatforms : MonoBehaviour
	{
		void Start()
		{
		}
	}
}
