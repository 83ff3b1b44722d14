/*
 * Drives a Statemachine from a MonoBehaviour. Start registers two callbacks and enters the first,
 * Update advances the machine each frame, and the entered callback appends one line of text on its
 * first update.
 */
using UnityEngine;

/// <summary>
/// 测试状态机
/// </summary>

public class TestStatemachine : MonoBehaviour {

    public Statemachine statemachine;

    public GUIText guitext;

	void Start () {
        statemachine = new Statemachine();
        statemachine.AddState(new Statemachine.StatementCall(ON_ENTER_STATE));
        statemachine.AddState(new Statemachine.StatementCall(ON_UPDATE_STATE));

        statemachine.EnterSingleState(new Statemachine.StatementCall(ON_ENTER_STATE));
	}
	
	void Update () {
        statemachine.UpdateProcess();
	}

    public void ON_ENTER_STATE(Statemachine.State state)
    {
       if(state.entered)
        {
            guitext.text += "Enter State\n";
        }
    }

    public void ON_UPDATE_STATE(Statemachine.State state)
    {
    }
}
