/*
 * Fires pooled bullets from the player's position and rotation in one of two modes: one shot per
 * Fire1 press, or an automatic shot every 200 ms for a limited time. Both modes fire only while
 * the game status is PLAYING. Switching to automatic disposes the press subscription until the
 * timer ends. Shot sounds alternate between two clips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class PlayerAttack : MonoBehaviour
{
    [SerializeField] public BulletBase BulletPrefab;

	IDisposable DefaultBullet;
	IDisposable AutoBullet;

	bool soundSwitchFlag = false;

	BulletPool BulletPool;

	void Start()
	{
		this.BulletPool = new BulletPool(BulletPrefab);

		this.OnDestroyAsObservable()
            .Subscribe(_ => {

            	this.BulletPool.Dispose();
            });
		DefaultBulletActive(true);
	}

	private void InstantiateBullet()
	{
		soundSwitchFlag = !soundSwitchFlag;
		soundManager.Instance.PlaySe(soundSwitchFlag ? "bullet_fire" : "bullet_fire2", soundManger_clipState.SE);

		var bullet = this.BulletPool.Rent();
		bullet.transform.position = this.transform.position;
		bullet.transform.rotation = this.transform.rotation;
		// The bullet gets a callback that hands it back to the pool, so rented bullets return
		// themselves.
		bullet.SetAndShow(b => this.BulletPool.Return(b));
	}

	void DefaultBulletActive(bool isActive)
    {
        if(isActive && this.DefaultBullet == null)
        {
			this.DefaultBullet = this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => GameManager.Instance.currentStatus.Value == GameStatus.PLAYING)
                .Where(_ => Input.GetButtonDown("Fire1"))
                .Subscribe(_ => InstantiateBullet());
        }
        else if(!isActive && this.DefaultBullet != null)
        {
            this.DefaultBullet.Dispose();
            this.DefaultBullet = null;
        }
    }

    public void AutoBulletActive(bool isActive, float effectTime = 0f)
    {
		if(isActive)
        {
            if(AutoBullet == null)
            {
                DefaultBulletActive(false);
                AutoBullet = Observable.Interval(TimeSpan.FromMilliseconds(200))
                .TakeUntilDestroy(this)
                .Where(_ => GameManager.Instance.currentStatus.Value == GameStatus.PLAYING)
                .Subscribe(_ => InstantiateBullet());
            }

            // Activating again while automatic fire runs restarts the timer rather than stacking:
            // an effectTime of 5 given 3 s in ends automatic fire at 8 s.
            StopAllCoroutines();
            StartCoroutine(EffectTimer(effectTime));
        }
        else if(AutoBullet != null)
        {
            AutoBullet.Dispose();
            AutoBullet = null;
            DefaultBulletActive(true);
        }
    }

    IEnumerator EffectTimer(float effectTime)
    {
        // The default effectTime of 0 ends automatic fire almost at once.
        yield return new WaitForSeconds(effectTime);
		AutoBulletActive(false);
    }
}
