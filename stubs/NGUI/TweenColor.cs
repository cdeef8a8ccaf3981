// Stands in for NGUI's TweenColor: a colour tween switched on and off through enabled.
public class TweenColor : UITweener {
}
