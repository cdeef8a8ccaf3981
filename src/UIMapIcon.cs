using UnityEngine;
using Holoville.HOTween;
using NJG;

#if NGUI
[ExecuteInEditMode()]
public class UIMapIcon : UIMapIconBase {
	public UISprite sprite;

	protected override void Start () {
		if(item.fadeOutAfterDelay == 0) {
			sprite.alpha = 1;
		}
		
		base.Start();
	}
	
	protected virtual void OnTooltip(bool show) {
		if(!string.IsNullOrEmpty(item.content)) {
			if(show) {
				UICustomTooltip.Show(item.content);
			}else{
				UICustomTooltip.Hide();
			}
		}
	}
	
	protected virtual void OnHover(bool isOver) {
		if(isOver) {
			if(!isLooping) {
				tweenParms.Prop("localScale", onHoverScale).Ease(EaseType.EaseOutExpo);
				HOTween.To(cachedTransform, .1f, tweenParms);
			}
		}else{
			if(!isLooping) {
				tweenParms.Prop("localScale", Vector3.one).Ease(EaseType.EaseOutExpo);
				HOTween.To(cachedTransform, .3f, tweenParms);
			}
		}
	}
	
	void Update () {
		// Show or hide marker
		if(sprite.alpha != alpha) {
            sprite.alpha = alpha;
		}
	}
}
#endif
