using System;
using System.IO;
using System.Reflection;
using Com.Data.Database;
using Com.Tween.eTween;
using UnityEngine;
using Xunit;
using TweenKit = Com.Tween.TweenKit.TweenKit;

namespace Game.Tests
{
    /// <summary>
    /// The base infrastructure: data library, AES, the two tween kits, state machine, timer, pools.
    /// </summary>
    public class InfraTests : EngineTest
    {
        [Fact]
        public void DataLibraryFindsAParamByPathInItsSavedFile()
        {
            // The streaming folder lives inside this test's temp folder, so the saved file can be
            // checked without touching the checkout.
            string streaming = Path.Combine(PersistentPath, "StreamingAssets");
            Directory.CreateDirectory(streaming);
            // The host is reconfigured with the streaming assets path pointed at the temp folder,
            // so Save writes there and not into src/StreamingAssets.
            EngineHost.Configure(SourcePath, streaming, PersistentPath, Path.Combine(SourcePath, "Resources"));
            // A one-param tree: group Tower, then object Arrow, then param damage holding 12. The
            // path "Tower.Arrow.damage" below addresses it as group, object, param.
            DLParam damage = new DLParam("damage");
            damage.Write(12);
            DLObject arrow = new DLObject("Arrow");
            arrow.Add(damage);
            DLGroup tower = new DLGroup("Tower");
            tower.AddObject(arrow);
            DLFile file = new DLFile();
            file.setting = new DataLibrarySetting();
            file.AddSection(tower);

            DataLibrary library = new GameObject("library").AddComponent<DataLibrary>();
            library.file = file;
            library.Save();
            // Save is expected to have written defalut.xml into the streaming folder.
            Assert.True(File.Exists(Path.Combine(streaming, "defalut.xml")));

            // With no file in memory the library reads the saved one back.
            library.file = null;
            // FindParam has no file in memory, so it loads a new DLFile from the saved XML: the 12
            // comes from disk, and library.file is then a different object from the one saved.
            Assert.Equal(12, library.FindParam("Tower.Arrow.damage").intValue);
            Assert.NotSame(file, library.file);
        }

        [Fact]
        public void AesRoundTripsSaveData()
        {
            // The keys the game loads from Resources/Data/, made by the project's own key maker.
            string resources = Path.Combine(PersistentPath, "Resources");
            // The Data folder must exist before the key maker writes into it.
            Directory.CreateDirectory(Path.Combine(resources, "Data"));
            // The data path and the resources path both point into the temp folder, so the keys
            // made next are the ones loaded.
            EngineHost.Configure(Path.Combine(resources, "Data"), SourcePath, PersistentPath, resources);
            // Keys are created before they are loaded from Resources/Data/.
            AES.CreateKeyProvider();
            AES.LoadKeyProviderFromResources("Data/");

            string save = "<Player><money>1200</money><level>7</level></Player>";
            byte[] cipher = AES.Encrypt(save);

            // The cipher bytes must differ from the plain UTF-8 bytes, and decrypting must give
            // back the exact string.
            Assert.NotEqual(System.Text.Encoding.UTF8.GetBytes(save), cipher);
            Assert.Equal(save, AES.Decrypt(cipher));
        }

        [Fact]
        public void TweenKitMovesAValueOverFramesAfterALevelLoad()
        {
            // The level load destroys the manager of the kit in use; a tween started afterwards still moves.
            Assert.NotNull(TweenKit.inst);
            // The level load comes after TweenKit.inst is checked, so the manager in use exists
            // before the load destroys it.
            EngineHost.AddLevel("level", null);
            EngineHost.LoadLevel("level");
            Transform target = new GameObject("target").transform;
            // The tween moves localPosition.x from 0 to 10 over one second.
            TweenKit.NewTween(target, "localPositionX").Move(0f, 10f).ConfigProperty(1f);

            // 16 frames of 1/30 s are about 0.53 s, so x is near the middle. The wide 3 to 7 range
            // allows for the frame on which the tween starts counting and for its curve.
            EngineHost.Run(16);
            Assert.InRange(target.localPosition.x, 3f, 7f);

            // 46 frames in all, about 1.53 s, which is past the one-second length, so x rests at
            // 10 to four decimals.
            EngineHost.Run(30);
            Assert.Equal(10f, target.localPosition.x, 4);

            // The one-float scale and the single-axis world angle reach the transform too.
            TweenKit.NewTween(target, "localScaleAll").Move(1f, 3f).ConfigProperty(0.5f);
            TweenKit.NewTween(target, "eulerAnglesZ").Move(0f, 90f).ConfigProperty(0.5f);
            // 20 frames, about 0.67 s, outlast both half-second tweens, so each ends at its target
            // value.
            EngineHost.Run(20);
            Assert.Equal(3f, target.localScale.y, 4);
            Assert.Equal(90f, target.eulerAngles.z, 3);
        }

        [Fact]
        public void TimelineKitLastsALoopsRepeatsAndPlaysOnFromWhereItIsSent()
        {
            Transform target = new GameObject("target").transform;
            Com.Tween.TweenKit.TimelineKit timeline = new Com.Tween.TweenKit.TimelineKit();
            // A single one-second tween from 0 to 10 is the whole timeline.
            timeline.Append(timeline.NewTween(target, "localPositionX").Move(0f, 10f).ConfigProperty(1f));
            // Starting at 0.5 s puts x at 5. Three frames add 0.1 s, about one more unit, so x is
            // near 6.
            timeline.GotoAndPlay(0.5f);
            EngineHost.Run(3);
            Assert.InRange(target.localPosition.x, 5.5f, 6.5f);

            // Repeated twice with a half second between, a loop plays two cycles and one wait.
            Com.Tween.TweenKit.Tween loop = TweenKit.NewTween(target, "localPositionY").Move(0f, 1f).ConfigProperty(1f, WrapMode.Loop).Repeat(2, 0.5f);
            // totalDuration is read before running. By the comment above, it covers two one-second
            // cycles and one 0.5 s wait, about 2.5 s.
            float length = loop.totalDuration;
            float done = 0f;
            // Completion is recorded as the engine time when OnComplete fires.
            loop.OnComplete += t => done = Time.time;
            float start = Time.time;
            // 120 frames are 4 s, enough for the whole loop. Completion must land at its length or
            // at most 0.2 s (a few frames) after it.
            EngineHost.Run(120);
            Assert.InRange(done - start, length, length + 0.2f);
            // An endless loop takes one cycle of a timeline.
            Assert.Equal(1f, timeline.NewTween(target, "localPositionY").Move(0f, 1f).ConfigProperty(1f, WrapMode.Loop).Repeat(-1, 0.5f).totalDuration);
        }

        [Fact]
        public void ETweenMovesAValueOverFrames()
        {
            Transform target = new GameObject("target").transform;
            // Moves localPosition.x to 10 over one second with a linear ease. The frame counts
            // below match the TweenKit test.
            eTween.To<TransformFilter>(target, "localPosition.x", 1f, 10f, new Ease.Easing(Ease.linear), 0f);

            EngineHost.Run(16);
            Assert.InRange(target.localPosition.x, 3f, 7f);

            EngineHost.Run(30);
            Assert.Equal(10f, target.localPosition.x, 4);
        }

        [Fact]
        public void StatemachineEntersEachStateOnce()
        {
            GameObject go = new GameObject("machine");
            TestStatemachine test = go.AddComponent<TestStatemachine>();
            // The GUIText gives TestStatemachine a text to append each "Enter State" line to.
            test.guitext = go.AddComponent<GUIText>();

            // Five frames of updates leave a single line: the enter callback ran once, not once
            // for every frame.
            EngineHost.Run(5);
            Assert.Equal("Enter State\n", test.guitext.text);

            // Leaving for the other state and coming back enters it again.
            test.statemachine.EnterSingleState(test.ON_UPDATE_STATE);
            // Entering the update state adds no line.
            EngineHost.Run(3);
            Assert.Equal("Enter State\n", test.guitext.text);
            test.statemachine.EnterSingleState(test.ON_ENTER_STATE);
            EngineHost.Run(3);
            // Returning to the enter state appends a second line.
            Assert.Equal("Enter State\nEnter State\n", test.guitext.text);
        }

        [Fact]
        public void TimerCallsAfterItsDelay()
        {
            int calls = 0;
            // A 0.5 s delay is 15 frames at 1/30 s.
            Timer.Call(0.5f, () => calls++);

            // 10 frames, about 0.33 s, are short of the delay.
            EngineHost.Run(10);
            Assert.Equal(0, calls);
            // 20 frames, about 0.67 s, are past it, and the callback has run exactly once.
            EngineHost.Run(10);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void PausedTimerHoldsGameTimeButStillCalls()
        {
            object menu = new object();
            int calls = 0;
            // The pause is keyed by an owner object, and the same object is passed to Resume
            // below.
            Timer.Pause(menu);
            // A 0.2 s delay is shorter than the 10 frames (about 0.33 s) run while paused, so the
            // call must fire during the pause.
            Timer.Call(0.2f, () => calls++);

            EngineHost.Run(10);
            // While paused, the Timer's deltaTime stays at 0 even though engine frames advance.
            Assert.Equal(0f, Timer.deltaTime);
            Assert.Equal(1, calls);

            Timer.Resume(menu);
            // One frame after the resume, deltaTime is the host's frame time again.
            EngineHost.Run(1);
            Assert.Equal(EngineHost.frameTime, Timer.deltaTime, 4);
        }

        [Fact]
        public void DataLibraryRejectsAPathItCannotResolve()
        {
            // The file is built in memory with no setting and is never saved.
            DataLibrary library = new GameObject("library").AddComponent<DataLibrary>();
            DLGroup tower = new DLGroup("Tower");
            tower.AddObject(new DLObject("Arrow"));
            library.file = new DLFile();
            library.file.AddSection(tower);

            // An unknown object (Cannon) and an unknown param on a known object (range) both make
            // FindParam throw NullReferenceException rather than return null.
            Assert.Throws<NullReferenceException>(() => library.FindParam("Tower.Cannon.damage"));
            Assert.Throws<NullReferenceException>(() => library.FindParam("Tower.Arrow.range"));
        }

        [Fact]
        public void PoolKeepsAReturnedObjectOnce()
        {
            GameObject item = new GameObject("item");
            PoolUnit pool = PoolKit.ResPool("Other/Item");
            // The same object is returned twice.
            pool.Return(item);
            pool.Return(item);

            // The pool holds it once.
            Assert.Equal(1, pool.poolNum);
        }

        [Fact]
        public void PoolHandsBackWhatItGot()
        {
            GameObject item = new GameObject("item");
            item.SetActive(true);

            // Each ResPool call with this key reaches the same pool, as the later checks on count
            // and identity show. Returning the object deactivates it.
            PoolKit.ResPool("Other/Item").Return(item);
            Assert.False(item.activeSelf);

            // The spawn hands back the very instance that was returned, with HideFlags.None, and
            // leaves the pool empty.
            GameObject spawned = PoolKit.ResPool("Other/Item").SpawnGameObject();
            Assert.Same(item, spawned);
            Assert.Equal(HideFlags.None, spawned.hideFlags);
            Assert.Equal(0, PoolKit.ResPool("Other/Item").poolNum);
        }
    }
}
