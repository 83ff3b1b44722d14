/*
 * Defines a balloon that keeps shielding other balloons through a four-state queue. It waits out
 * the configured interval, picks a random unshielded balloon other than itself, turns its gun
 * toward that target, then plays the fire animation and gives the target a shield when the
 * animation ends. A lost target sends it back to searching or waiting. The queue is updated only
 * while the balloon is not paused or blown out, and all states are exited on death.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TestQueue
{
    public int count = 99;
}


//气球形态 
public class Balloon_ShieldProtect : Code.Actor.Balloon
{
    public UISprite SP_Gun;
    [SerializeField]
    [StateQueueView]
    StateQueue mStateQueue;

    List<Code.Actor.Balloon> mSeeds;
    Code.Actor.Balloon mTargetBalloon;
    float mFireAngle;

    float PARAM_ProtectInterval = 1;
    int PARAM_ShieldLife = 100;

    public override void UpdateConfig()
    {
        base.UpdateConfig();

        PARAM_ProtectInterval = Com.Data.Database.DataLibrary.IN.FindParam("气球.护卫球.释放间隔").floatValue;
        PARAM_ShieldLife = Com.Data.Database.DataLibrary.IN.FindParam("气球.护卫球.护盾耐久").intValue;
    }

    public override void Active()
    {
        base.Active();

        if (this.mStateQueue == null)
        {
            this.mStateQueue = new StateQueue();
        }

        // States are registered only once per queue; later activations just re-enter WAIT_STATE
        // and reset the gun angle.
        if (this.mStateQueue.stateCount == 0)
        {
            this.mStateQueue.AddState(new StateQueue.Statement(WAIT_STATE));
            this.mStateQueue.AddState(new StateQueue.Statement(FIRE_STATE));
            this.mStateQueue.AddState(new StateQueue.Statement(ROTATE_STATE));
            this.mStateQueue.AddState(new StateQueue.Statement(FING_TARGET_STATE));
        }

        if (this.mSeeds == null)
        {
            this.mSeeds = new List<Code.Actor.Balloon>();
        }

        mStateQueue.EnterSingleState(new StateQueue.Statement(WAIT_STATE));
        mFireAngle = 0;
    }

    void Awake()
    {
        mStateQueue = new StateQueue();
    }

    protected override IEnumerator UpdateActor()
    {
        while (true)
        {
            if (!this.mIsActorPaused && !this.mIsBlowOut)
            {
                if (mStateQueue != null)
                {
                    mStateQueue.Update();
                }
            }
            yield return 0;
        }
    }

    void WAIT_STATE(StateQueue.State state)
    {
        if (state.isEnterState)
        {
            SP_Gun.depth = 0;
            SP_Gun.GotoAndStop(0);
        }
        // state.time must exceed the interval, which is read from configuration and defaults to 1.
        if (state.time > PARAM_ProtectInterval)
        {
            mStateQueue.EnterSingleState(new StateQueue.Statement(FING_TARGET_STATE));
        }
    }
    void FING_TARGET_STATE(StateQueue.State state)
    {
        if (mSeeds.Count > 0)
        {
            mSeeds.Clear();
        }

        // Collects every hitable balloon except this one and those already shielded; the callback
        // returns false each time. With no candidate the state stays active and retries on the
        // next update.
        Code.Actor.Actor.cacheBalloonInfo.DoAllHitable((b) =>
        {
            if (b != this && !b.isShieldProtect)
            {
                mSeeds.Add(b);
            }
            return false;
        });

        if (mSeeds.Count > 0)
        {
            // Random.Range with int bounds excludes the max, so any index in the list can be
            // chosen.
            mTargetBalloon = mSeeds[UnityEngine.Random.Range(0, mSeeds.Count)];
            mSeeds.Clear();
            mStateQueue.EnterSingleState(new StateQueue.Statement(ROTATE_STATE));
        }
    }
    void ROTATE_STATE(StateQueue.State state)
    {
        if (mTargetBalloon == null || !mTargetBalloon.isLiving)
        {
            mTargetBalloon = null;
            mStateQueue.EnterSingleState(new StateQueue.Statement(FING_TARGET_STATE));
            return;
        }
        // Turns mFireAngle toward the target in steps of 10 with Vector3.down as reference. The
        // gun follows the angle every frame, and firing starts when RotateTo returns true.
        if (GameTools.RotateTo(ref this.mFireAngle, 10, this.cacheTransform.position, this.mTargetBalloon.position, Vector3.down))
        {
            mStateQueue.EnterSingleState(new StateQueue.Statement(FIRE_STATE));
        }
        this.SP_Gun.cachedTransform.localEulerAngles = new Vector3(0, 0, mFireAngle);
    }
    void FIRE_STATE(StateQueue.State state)
    {
        if (state.isEnterState)
        {
            SP_Gun.wrap = WrapMode.ClampForever;
            SP_Gun.GotoAndPlay(0);

            GameAudioManager.PlaySound("护卫球施放护盾");
        }
        if (mTargetBalloon == null || !mTargetBalloon.isLiving)
        {
            mTargetBalloon = null;
            mStateQueue.EnterSingleState(new StateQueue.Statement(WAIT_STATE));
            return;
        }
        // The shield is given only after the gun animation passes its length; a target that
        // already has one keeps it, since the setter then adds nothing.
        if (SP_Gun.time > SP_Gun.length)
        {
            mTargetBalloon.isShieldProtect = true;
            mStateQueue.EnterSingleState(new StateQueue.Statement(WAIT_STATE));
            mTargetBalloon = null;
        }
    }

    public override void Dead()
    {
        this.mStateQueue.ExitAll();
        base.Dead();
    }
}
