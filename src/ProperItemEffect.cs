/*
 * Plays a floating icon on a UI image. It sets the sprite and restores full alpha, so an instance
 * faded to zero by an earlier play shows again. It then moves the object up 50 local units while
 * fading it out over m_Duration, and despawns it through AssetManager when done.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex
{
	public class ProperItemEffect : MonoBehaviour
	{
		public float m_Duration;

		public ProperItemEffect()
		{
		}

		public void Init()
		{
		}

		public void Play(string iconName)
		{
			var img = GetComponent<Image>();
			img.sprite = SpriteUtility.GetSprite(iconName);
			img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);

			var targetPos = transform.localPosition.y + 50;

            var seq1 = DOTween.Sequence();
            var seq2 = DOTween.Sequence();

            seq2.Insert(0, transform.DOLocalMoveY(targetPos, m_Duration));
            seq2.Insert(0, img.DOFade(0f, m_Duration));

            seq1.Append(seq2);

            seq1.OnComplete(() =>
            {
                PelviRio.Singleton<AssetManager>.Instance.DeSpawn(this.gameObject);
            });

            seq1.Play();
		}
	}

}
