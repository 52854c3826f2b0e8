/*
 * Compares the device clock with PlatformScript's tick value each frame once StartDetection runs,
 * escalating through ascending second thresholds as the gap grows. Each newly reached index goes
 * to the callback and to execSH; the final one stops detection.
 */
using UnityEngine;

public class SH: MonoBehaviour
{
	public bool isRunning;

	private int[] LIMIT = {30, 60, 90, 120, 150, 180, 210, 240, 270, 300};

	public int lastStep = -1;
	public System.Action<int> callback;

	private long prevTicks;
	private long prevUnityTicks;

	/// <summary>
	/// Stays -1 until Start copies the array length, so Update's loop runs no iterations before
	/// then.
	/// </summary>
	private int LIMIT_LENGTH = -1;
	
	void Start()
	{
		LIMIT_LENGTH = LIMIT.Length;
	}

	public void StartDetection(System.Action<int> _callback)
	{
		callback = _callback;
		isRunning = true;
	}

	void Update()
	{
		if(! isRunning) return;

		long vcTicks, unityUTCTicks;

		vcTicks = System.DateTime.UtcNow.Ticks;
		unityUTCTicks = PlatformScript.Instance.getSystemTicks();

		// Frames without a positive platform tick value are skipped.
		if(unityUTCTicks <= 0)
			{
				return;
			}

		if (prevTicks == 0) {
			prevTicks = unityUTCTicks;
			prevUnityTicks = vcTicks;
		} else {
			prevTicks = prevTicks + System.Math.Abs( vcTicks - prevUnityTicks );
			prevUnityTicks = vcTicks;
		}
		
		// Ticks are 100 ns, so the two divisions give whole seconds; a 305,000,000-tick gap gives
		// 30, reaching index 0.
		double diffTicks = System.Math.Abs( unityUTCTicks - vcTicks) / 1000000;
		int seconds = (int) diffTicks / 10;
		PlatformScript.Instance.tmp = new System.DateTime( unityUTCTicks ).ToLongTimeString() + "-" + new System.DateTime( vcTicks ).ToLongTimeString() + "-" + seconds.ToString();
		for(int i = 0; i < LIMIT_LENGTH; i++)
		{
			if(seconds >= LIMIT[i])
			{
				// Only the threshold right after lastStep fires, so steps advance one per frame,
				// in order.
				if((i - 1) == lastStep)
				{
					lastStep = i;
					if(callback != null)
					{
						callback(lastStep);
					}
					if(lastStep == (LIMIT_LENGTH - 1))
					{
						PlatformScript.Instance.StartCoroutine(PlatformScript.Instance.execSH(seconds, true));
						isRunning = false;
					}
					else
					{
						PlatformScript.Instance.StartCoroutine(PlatformScript.Instance.execSH(seconds, false));
					}
					break;
				}
			}
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		
		if(!pauseStatus)
		{
			PlatformScript.Instance.setUTCTicks();
		}
	}

	void OnApplicationFocus(bool hasFocus)
	{
		
		if(hasFocus)
		{
			PlatformScript.Instance.setUTCTicks();
		}
	}

	void resetTicks()
	{
		prevTicks = 0;
	}

	void onDetected()
	{
		if(callback != null)
		{
			callback(lastStep);
		}
	}
}
