/*
 * Plays a tower explosion. Bomb places and activates the object under a panel, then picks a random
 * explosion animation and a random people animation. Update hides each sprite once its animation
 * has run through and returns the object to the pool when both have finished. The frame lists are
 * loaded into static lists on first use and shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerBombHelper : MonoBehaviour
{
    public UISprite bomb;
    public UISprite people;

    /// <summary>
    /// Static, so every instance reuses the same frame lists; each list gets three entries,
    /// matching the 0 to 2 range Bomb draws from.
    /// </summary>
    static List<string[]> bombAnim;
    static List<string[]> peopleAnim;
    public bool isBombing;


    //进行初始化
    public void InitAnimation()
    {
        if (bombAnim == null)
        {
            bombAnim = new List<string[]>();
            peopleAnim = new List<string[]>();
            bombAnim.Add(bomb.FindAnimationList("TowerBomb_0_"));
            bombAnim.Add(bomb.FindAnimationList("TowerBomb_1_"));
            bombAnim.Add(bomb.FindAnimationList("TowerBomb_2_"));
            peopleAnim.Add(bomb.FindAnimationList("TowerBomb_People_0_"));
            peopleAnim.Add(bomb.FindAnimationList("TowerBomb_People_1_"));
            peopleAnim.Add(bomb.FindAnimationList("TowerBomb_People_1_"));
        }
    }

    public void Bomb(Vector3 position)
    {
        this.gameObject.SetActive(true);
        this.transform.position = position;


        InitAnimation();

        //切换成爆炸状态
        isBombing = true;

        UIPanelManager.AddWidgetToPanel("TowerEffect", this.transform);
        this.transform.localScale = Vector3.one;

        bomb.gameObject.SetActive(true);
        // Integer Random.Range excludes the upper bound, so index is 0, 1 or 2.
        int index = UnityEngine.Random.Range(0, 3);
        bomb.SetAnimationDirect(bombAnim[index]);
        bomb.GotoAndPlay(0);

        people.gameObject.SetActive(true);
        int people_index = UnityEngine.Random.Range(0, 3);
        people.SetAnimationDirect(peopleAnim[people_index]);
        people.GotoAndPlay(0);
    }

    public void Stop()
    {
        isBombing = false;
        PoolKit.ResPool("MenuElement/Game/Tower/TowerBomb").Return(this.gameObject);
    }

    public void Update()
    {
        if (isBombing)
        {
            // Stays true only if both sprites have reached their animation length on this frame.
            bool isFinish = true;
            if (bomb.time >= bomb.length)
            {
                bomb.gameObject.SetActive(false);
            }
            else
            {
                isFinish = false;
            }

            if (people.time >= people.length)
            {
                people.gameObject.SetActive(false);
            }
            else
            {
                isFinish = false;
            }

            // The object is pooled only after both animations are done, even when one finishes
            // well before the other.
            if (isFinish)
            {
                Stop();
            }
        }
    }
}
