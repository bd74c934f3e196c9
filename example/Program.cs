/*
 * Drives the game from a console, with the program acting as the host. It registers scenes, starts
 * the local game server with its JSON data file, and loads the first scene (TopPage unless an
 * argument names another). It then runs 60 frames and prints the scene dump. Each line of standard
 * input is split on spaces and handed to Command, which maps the first word to a host action:
 * stepping frames, waiting, pausing, loading scenes, reflective method calls, or simulated taps,
 * drags, typing and clicks. Find and FindObject locate targets by object name among active
 * objects. Touch and Drag replay pointer events through Handlers, stepping a frame between phases.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// スタート: ホスト (Unity) の役だけをする。シーンとプレハブを登録し、TopPage を読み込んでフレームを回す。
// 標準入力の一行一行がタッチ画面の操作になる (README の「入力」を参照)。
public static class Program
{
    public static int Main(string[] args)
    {
        GameRegistry.RegisterAll();
        // ゲームサーバーの代役をこのマシンで立てる (ApiRequestBase.API_SERVER_URL, 環境変数 BOMBSPARTY_SERVER)
        GameServerStandIn.Start(ApiRequestBase.API_SERVER_URL, System.IO.Path.Combine(UnityHost.dataPath, "GameServerStandIn.json"));
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "TopPage");
        // Sixty frames are stepped so the first scene has run before the first dump is printed.
        UnityHost.Step(60);
        Console.WriteLine(UnityHost.Dump());
        string line;
        while ((line = Console.ReadLine()) != null) {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so input scripts can carry
            // comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try {
                // Command returns false only for quit, which ends the loop; RemoveEmptyEntries
                // keeps repeated spaces from producing empty words.
                if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) break;
            } catch (Exception e) {
                // MethodInfo.Invoke wraps exceptions in TargetInvocationException, so the inner
                // message is shown when there is one; a failing command never stops the loop.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        return 0;
    }

    static bool Command(string[] w)
    {
        // w always has at least one word because empty lines were skipped; commands that read w[1]
        // or later throw when arguments are missing, and Main prints that error.
        switch (w[0]) {
        case "quit":
            return false;
        case "print":
            Console.WriteLine(UnityHost.Dump());
            break;
        case "saved":
            // 端末に保存されているユーザーデータ
            var user = BombsParty.SaveData.SaveDataFunc.LoadData(BombsParty.SaveData.SaveDataKeyChain.P_USER_DATA);
            // IncludeFields is set because System.Text.Json skips public fields by default.
            Console.WriteLine(System.Text.Json.JsonSerializer.Serialize(user, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
            break;
        case "frames":
            // frames takes an integer count for Step and wait takes a float for Run; a value that
            // does not parse is reported as an error.
            UnityHost.Step(int.Parse(w[1]));
            break;
        case "wait":
            UnityHost.Run(float.Parse(w[1]));
            break;
        case "pause":
        case "resume":
            // 端末がアプリをバックグラウンドに回す / 戻す: 予約された通知を表示する
            UnityHost.Pause(w[0] == "pause");
            Console.WriteLine(DeviceNotification.scheduled.Count + " notification(s) scheduled");
            foreach (var n in DeviceNotification.scheduled) {
                // The shown time is the current clock plus delaySeconds, computed at print time;
                // for example, a delay of 3600 printed at 10:00:00 shows 11:00:00.
                Console.WriteLine("  " + n.id + " at " + DateTime.Now.AddSeconds(n.delaySeconds).ToString("yyyy-MM-dd HH:mm:ss") + " (in " + n.delaySeconds + " s): " + n.message);
            }
            break;
        case "scene":
            SceneManager.LoadScene(w[1]);
            // Two frames are stepped so the loaded scene has run before the next command inspects
            // it.
            UnityHost.Step(2);
            break;
        case "call":
            // For call Type.Method a b, every word after the target becomes a string argument for
            // Call to convert.
            Call(w[1], w.Skip(2).ToArray());
            break;
        case "tap":
            // Gesture commands take the first active gesture of that type on an object with the
            // given name; unlike touch, click and drag, they take no index.
            Find<TouchScript.Gestures.TapGesture>(w[1]).Tap();
            break;
        case "press":
            Find<TouchScript.Gestures.PressGesture>(w[1]).Press();
            break;
        case "release":
            Find<TouchScript.Gestures.ReleaseGesture>(w[1]).Release();
            break;
        case "longpress":
            Find<TouchScript.Gestures.LongPressGesture>(w[1]).LongPress();
            break;
        case "drag":
            // The syntax is drag name dx dy [index], and the index defaults to 0, the first object
            // with that name.
            Drag(w[1], new Vector2(float.Parse(w[2]), float.Parse(w[3])), w.Length > 4 ? int.Parse(w[4]) : 0);
            break;
        case "touch":
            Touch(FindObject(w[1], w.Length > 2 ? int.Parse(w[2]) : 0));
            break;
        case "type":
            // Words after the object name are joined with single spaces, so runs of spaces in the
            // typed text collapse to one.
            Find<UnityEngine.UI.InputField>(w[1]).text = string.Join(" ", w.Skip(2));
            break;
        case "click":
            var button = FindObject(w[1], w.Length > 2 ? int.Parse(w[2]) : 0).GetComponent<UnityEngine.UI.Button>();
            // A missing or disabled Button is reported as an error instead of being ignored.
            if (button == null || !button.enabled) throw new Exception("no enabled Button on '" + w[1] + "'");
            // Invoking onClick directly runs the button's listeners without sending pointer
            // events.
            button.onClick.Invoke();
            break;
        default:
            Console.WriteLine("unknown command: " + w[0]);
            break;
        }
        return true;
    }

    // 名前のついた有効なオブジェクトのコンポーネントを探す
    static T Find<T>(string objectName) where T : Component
    {
        // FirstOrDefault takes the first match in FindObjectsOfType order, so when names repeat,
        // the component chosen depends on that order.
        var found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == objectName);
        if (found == null) throw new Exception("no active " + typeof(T).Name + " on '" + objectName + "'");
        return found;
    }

    // 同じ名前のオブジェクトが並ぶとき (一覧のパネルなど) は index 番目
    static GameObject FindObject(string objectName, int index)
    {
        // Objects are gathered through Transform because every GameObject has one; index 1 picks
        // the second active object with that name, and an index past the matches throws.
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == objectName)
            .Select(t => t.gameObject).Skip(index).FirstOrDefault();
        if (found == null) throw new Exception("no active object '" + objectName + "' #" + index);
        return found;
    }

    // EventSystem がするように、指が触れて離れたことを知らせる (down, up, click)
    static void Touch(GameObject target)
    {
        // One PointerEventData is shared by the down, up and click phases, as with a single
        // finger.
        var data = new UnityEngine.EventSystems.PointerEventData();
        foreach (var h in Handlers<UnityEngine.EventSystems.IPointerDownHandler>(target)) h.OnPointerDown(data);
        // A frame passes between down and up, so code that runs per frame sees the pointer held
        // once.
        UnityHost.Step(1);
        foreach (var h in Handlers<UnityEngine.EventSystems.IPointerUpHandler>(target)) h.OnPointerUp(data);
        foreach (var h in Handlers<UnityEngine.EventSystems.IPointerClickHandler>(target)) h.OnPointerClick(data);
        UnityHost.Step(1);
    }

    // EventSystem と同じく、有効なコンポーネントだけが受け取る
    static T[] Handlers<T>(GameObject target)
    {
        // Components that are not Behaviours have no enabled flag and always pass; only disabled
        // Behaviours are skipped.
        return target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToArray();
    }

    // TouchScript のジェスチャがあればそれを、なければ EventSystem のドラッグを送る
    static void Drag(string objectName, Vector2 delta, int index)
    {
        var target = FindObject(objectName, index);
        var gesture = target.GetComponent<TouchScript.Gestures.TransformGesture>();
        if (gesture != null) {
            // When a TransformGesture is present, the EventSystem drag path below is not used at
            // all.
            gesture.Drag(delta);
            return;
        }
        var data = new UnityEngine.EventSystems.PointerEventData();
        foreach (var h in Handlers<UnityEngine.EventSystems.IPointerDownHandler>(target)) h.OnPointerDown(data);
        foreach (var h in Handlers<UnityEngine.EventSystems.IBeginDragHandler>(target)) h.OnBeginDrag(data);
        // The position moves by delta once before the single OnDrag call; a drag of (30, 0) ends
        // 30 units to the right of the starting position.
        data.position += delta;
        foreach (var h in Handlers<UnityEngine.EventSystems.IDragHandler>(target)) h.OnDrag(data);
        UnityHost.Step(1);
        // End drag is sent before pointer up here, one frame after the drag.
        foreach (var h in Handlers<UnityEngine.EventSystems.IEndDragHandler>(target)) h.OnEndDrag(data);
        foreach (var h in Handlers<UnityEngine.EventSystems.IPointerUpHandler>(target)) h.OnPointerUp(data);
        UnityHost.Step(1);
    }

    // Unity のボタンのように、コンポーネントの public メソッドを呼ぶ (例: call TopPage.OnStart)
    static void Call(string target, string[] args)
    {
        // The split is at the last dot, so TopPage.OnStart gives type TopPage and method OnStart;
        // a target without a dot makes dot -1, Substring throws, and Main prints the error.
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        // Types are matched by simple name without namespace, among active MonoBehaviours only.
        var component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == typeName);
        if (component == null) throw new Exception("no active component " + typeName);
        var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
            ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
        method.Invoke(component, values);
    }
}
