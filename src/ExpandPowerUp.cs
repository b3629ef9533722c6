/*
 * Enlarges and tints every object tagged Paddle while this power-up is active. OnStart stores each
 * paddle's original scale and child sprite color. OnUpdate reads the shared timer in
 * PowerUpManager: it grows the scale toward _SizeMultiplier over the first _AnimationTime seconds
 * and shrinks it back over the last _AnimationTime seconds. OnResetPowerUp puts back the stored
 * scale and color.
 */
using UnityEngine;

public class ExpandPowerUp : PowerUpBehaviour
{
	public Color _ExplandTint;
	public float _SizeMultiplier = 1.5f;
	public float _AnimationTime = 0.2f;
	
	GameObject[] _Paddles;
	Vector3[]_PaddleSizes;
	Color[] _PaddleColors;
	protected override void OnStart ()
	{
		// Paddles are looked up once, so paddles created later are not affected.
		_Paddles = GameObject.FindGameObjectsWithTag("Paddle");
		_PaddleSizes = new Vector3[_Paddles.Length];
		_PaddleColors = new Color[_Paddles.Length];
		for (int paddleCount = 0; paddleCount < _Paddles.Length; paddleCount++)
		{
			_PaddleSizes[paddleCount] = _Paddles[paddleCount].transform.localScale;
			_PaddleColors[paddleCount] = _Paddles[paddleCount].GetComponentInChildren<SpriteRenderer>().color;
		}

		_MyPowerUpType = PowerUpType.EXPAND;
	}
	
	protected override void OnUpdate ()
	{
		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
			// Elapsed time of the effect: the full duration minus the time still remaining.
			float time = (PowerUpManager._PowerUps[(int)_MyPowerUpType].timeEffect - PowerUpManager._PowerUps[(int)_MyPowerUpType].remainingTimeEffect);
			float remaining = PowerUpManager._PowerUps[(int)_MyPowerUpType].remainingTimeEffect;
			// The shrink case is checked first, so when the effect lasts less than twice
			// _AnimationTime the ending animation takes priority.
			if(PowerUpManager._PowerUps[(int)_MyPowerUpType].remainingTimeEffect < _AnimationTime)
			{
				for(int paddleCount=0; paddleCount<_Paddles.Length; paddleCount++)
				{
					// Example: multiplier 1.5, animation 0.2 s and 0.1 s remaining give a factor
					// of 1 + 0.5 × 0.5 = 1.25.
					_Paddles[paddleCount].transform.localScale = _PaddleSizes[paddleCount] * (1+(_SizeMultiplier-1) * (remaining/_AnimationTime));
				}
			}
			else if(time < _AnimationTime)
			{
				for(int paddleCount=0; paddleCount<_Paddles.Length; paddleCount++)
				{
					// Between the two windows no scale is written, so paddles keep the size set by
					// the last grow frame.
					_Paddles[paddleCount].transform.localScale = _PaddleSizes[paddleCount] * (1+(_SizeMultiplier-1)*(time/_AnimationTime));
				}
			}
		}
	}

	protected override void ActivatePowerUp()
	{
		for(int paddleCount=0; paddleCount<_Paddles.Length; paddleCount++)
		{
			_Paddles[paddleCount].GetComponentInChildren<SpriteRenderer>().color = _ExplandTint;

		}
	}
	
	protected override void OnResetPowerUp ()
	{
		for(int paddleCount=0; paddleCount<_Paddles.Length; paddleCount++)
		{
			// The exact stored values are restored, whether or not the shrink animation reached
			// factor 1.
			_Paddles[paddleCount].transform.localScale = _PaddleSizes[paddleCount];
			_Paddles[paddleCount].GetComponentInChildren<SpriteRenderer>().color = _PaddleColors[paddleCount];

		}
	}
}
