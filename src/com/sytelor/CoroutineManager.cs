/*
 * Static helper that starts a coroutine on the shared CoroutineManager instance and does nothing
 * when no instance exists.
 */
using System.Collections;

namespace com.sytelor
{
	public class CoroutineManager : Singleton<CoroutineManager>
	{
		public static void Excute(IEnumerator coroutine)
		{
			if (null != Singleton<CoroutineManager>.Instance)
			{
				Singleton<CoroutineManager>.Instance.StartCoroutine(coroutine);
			}
		}
	}
}
