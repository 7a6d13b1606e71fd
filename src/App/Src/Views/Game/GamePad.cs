/*
 * Drives the in-game control overlay: two hold buttons feed a three-state pad status, which Update
 * turns into steering-wheel rotation and which subscribers receive through PadStatusListeners.
 * Start records the pads' shown positions, parks the pads off-screen and subscribes to the
 * injected monitor. The monitor's car status slides the pads in or out and triggers the GO banner,
 * and its coin events update and pulse the coin counter. Update also mirrors the monitor's mileage
 * every frame.
 */
using System;
using Script.App.Src.System;
using App.Src.Views.Game;
using DG.Tweening;
using Kit;
using Kit.View;
using UnityEngine;
using UnityEngine.UI;
using XDebug = Kit.XDebug;

namespace App.Src.Views.Game
{
public class GamePad : View
{
	public enum PadStatus
	{
		NORMAL, LEFT_DOWN, RIGHT_DOWN
	}

	public event Action<PadStatus> PadStatusListeners;

	private PadStatus status;

	[ChildItem("BottomPad/Btns/LeftBtn")]
	public PointerEventDispatcher LeftBtn;

	[ChildItem("BottomPad/Btns/RightBtn")]
	public PointerEventDispatcher RightBtn;
	
	[ChildItem("BottomPad/SteeringWheel")]
	public RectTransform SteeringWheel;

	[ChildItem("TopPad/Mileage")]
	public Text Mileage;

	[ChildItem("TopPad")]
	public RectTransform TopPad;

	[ChildItem("TopPad/Coins")]
	public Text Coins;
	
	[ChildItem("BottomPad")]
	public RectTransform BottomPad;
	
	[Inject]
	public DriverMonitor Monitor {get;set;}
	
	
	[ChildItem("Go")]
	public Text Go;
	
	private float BottomPadY;
	private float TopPadY;

	private const float BOTTOM_HIDE_HEIGHT = 200;
	private const float TOP_HIDE_HEIGHT = 200;
	
	private const float RotateSpeed = 200;

	protected void Start()
	{
		base.Start();
		
		Root.Inject(this);
		
		// The positions set in the layout are the shown positions; ShowPad and HidePad tween to
		// absolute targets derived from them, so repeated calls never drift.
		BottomPadY = BottomPad.anchoredPosition.y;
		TopPadY = TopPad.anchoredPosition.y;
		
		XDebug.XLogger.Debug("TopPadY:" + TopPadY);
		BottomPad.anchoredPosition -= new Vector2(0, BOTTOM_HIDE_HEIGHT);
		TopPad.anchoredPosition += new Vector2(0, TOP_HIDE_HEIGHT);

		// Only one button can be held at a time: a down is accepted only from NORMAL, and an up
		// only from the matching pressed state. For example, left down, right down (ignored),
		// right up (ignored), left up ends at NORMAL after two notifications.
		LeftBtn.OnDown += data =>
		{
			if (status != PadStatus.NORMAL)
			{
				return;
			}
			
			status = PadStatus.LEFT_DOWN;
			PadStatusListeners(status);
			
		};

		LeftBtn.OnUp += (data) =>
		{
			if (status != PadStatus.LEFT_DOWN)
			{
				return;
			}
			status = PadStatus.NORMAL;
			PadStatusListeners(status);
		};

		RightBtn.OnDown += data =>
		{
			if (status != PadStatus.NORMAL)
			{
				return;
			}
			
			status = PadStatus.RIGHT_DOWN;
			PadStatusListeners(status);
			
		};

		RightBtn.OnUp += (data) =>
		{
			if (status != PadStatus.RIGHT_DOWN)
			{
				return;
			}
			status = PadStatus.NORMAL;
			PadStatusListeners(status);
		};
		
		Monitor.CarStatus.AddListener(status =>
		{
			switch (status)
			{	
				case CarStatue.PreStart:
					// The pads slide in over 1 s, and the GO banner starts halfway through, at 0.5
					// s.
					ShowPad(1.0f);
					AsyncRun(() =>
					{
						PlayGoAnimation(1.0f);
					}, 0.5f);
					break;
				case CarStatue.Stop:
					HidePad(1.0f);
					break;
			}
		});
		
		Monitor.CoinPicked.AddListener(value =>
		{
			Coins.text = value.ToString();
			var seq = DOTween.Sequence();
			// The pulse scales to 1.5 over 0.4 s, then back to 1 over 0.4 s, 0.8 s in all.
			seq.Append(Coins.transform.DOScale(1.5f, 0.4f));
			seq.Append(Coins.transform.DOScale(1, 0.4f));
			seq.Play();
		});

	}

	public void PlayGoAnimation(float duration)
	{
		Go.gameObject.SetActive(true);
		// Scale and alpha are reset first, so the banner can replay after an earlier run left it
		// at 6x and faded.
		Go.transform.localScale = Vector3.one;
		var color = Go.color;
		color.a = 1;
		Go.color = color;
		
		Go.transform.DOScale(new Vector3(6, 6, 1), duration);
		Go.DOFade(0.1f, duration);
		AsyncRun(HideGo, duration);
	}

	public void HideGo()
	{
		Go.gameObject.SetActive(false);
	}

	public void ShowPad(float duration)
	{
		BottomPad.DOAnchorPosY(BottomPadY, duration);
		TopPad.DOAnchorPosY(TopPadY, duration);
	}

	public void HidePad(float duration)
	{
		BottomPad.DOAnchorPosY(BottomPadY - BOTTOM_HIDE_HEIGHT, duration);
		TopPad.DOAnchorPosY(TopPadY + TOP_HIDE_HEIGHT, duration);
	}
	

	private void Update()
	{
		// The cast drops the fractional part, so 12.9 shows as 12.
		Mileage.text = ((long)Monitor.Mileage).ToString();
		
		switch (status)
		{
			case PadStatus.NORMAL:
				// This is issued every frame while no button is held, so the wheel eases back
				// toward zero.
				SteeringWheel.DORotate(Vector3.zero, 0.2f);
				break;
			case PadStatus.LEFT_DOWN:
			case PadStatus.RIGHT_DOWN:
				var angle = 0f;
				if (status == PadStatus.LEFT_DOWN)
				{
					// The wheel turns 200 degrees per second scaled by frame time, about 3.3
					// degrees per frame at 60 fps; left and right turn opposite ways.
					angle = -RotateSpeed * Time.deltaTime;
				}else if (status == PadStatus.RIGHT_DOWN)
				{
					angle = RotateSpeed * Time.deltaTime;
				}
				SteeringWheel.Rotate(Vector3.back, angle);
				break;
		}
	}
}
}
