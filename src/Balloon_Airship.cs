/*
 * Balloon that spells cannot freeze and that cannot be blown out, and on bombing releases a
 * configured number of pooled balloons around its position.
 */
using UnityEngine;

public class Balloon_Airship : Code.Actor.Balloon
{
    int PARAM_SpawnBalloonNum = 1;

    public override bool isCanFreezeBySpell
    {
        get { return false; }
    }

    public override void UpdateConfig()
    {
        base.UpdateConfig();

        // Stays at one child until configuration is read.
        PARAM_SpawnBalloonNum = Com.Data.Database.DataLibrary.IN.FindParam("气球.飞艇.释放气球数量").intValue;
    }

    protected override void OnActive()
    {
        base.OnActive();

        mIsCanBlowOut = false;
    }

    public override void OnBomb()
    {
        base.OnBomb();

        for (int i = 0; i < PARAM_SpawnBalloonNum; i++)
        {
            var balloon = PoolKit.ResPool("Balloon/火箭球").SpawnMono<Code.Actor.Balloon>();

            balloon.cachePoolKey = "火箭球";
            // FindIndex gives -1 when no config entry has that name.
            balloon.cacheConfigID = Singleton<Com.Game.GameManager>.IN.balloonConfig.FindIndex(c => c.name == "火箭球");
            balloon.Active();
			Com.Game.BaseGame.runtimeGame.balloonCollection.Add(balloon);

            Vector3 pos = position;
            // Each child is offset at random by up to 0.03 units on x and y, so the children
            // spread slightly around the airship.
            pos.x += Random.Range(-0.03f, 0.03f);
            pos.y += Random.Range(-0.03f, 0.03f);
            balloon.MoveTo(pos.x, pos.y);
        }
    }
}
