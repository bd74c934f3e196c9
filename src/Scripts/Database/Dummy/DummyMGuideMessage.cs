/*
 * Builds a fixed, in-code table of guide messages, each tied to a range of stages, a weight, a
 * speaker, a feeling and a line of text. GetDataList calls Add once per record, in a set order.
 * Add turns the stage ids into stage indexes through StageInfoFunc.GetStageIndex and appends the
 * finished MGuideMessage to the shared list. The returned list keeps the order of the calls, and
 * record ids follow that same order.
 */
using System.Collections.Generic;

public class DummyMGuideMessage
{
	public DummyMGuideMessage()
	{
	}

	/// <summary>
	/// Returns a new list on every call, so callers may change it without touching later results.
	/// It holds 38 records, and their stage ranges may overlap, nest or repeat exactly; for
	/// example, two entries each cover "7-6" to "7-10".
	/// </summary>
	public static List<MGuideMessage> GetDataList()
	{
		List<MGuideMessage> list = new List<MGuideMessage>();
		// Pre-incremented before each Add, so the first record gets id 1 and the last gets 38.
		// Inserting or moving a line renumbers every record after it.
		int num = 0;
		// Arguments are min stage id, max stage id, weight, speaker, feeling, then text. The "\n"
		// sequences stay in the text as line breaks.
		DummyMGuideMessage.Add(list, ++num, "1-1", "1-1", 1f,             "アンネ", "喜び", "早速、次のポイントに向かいましょう！");
		DummyMGuideMessage.Add(list, ++num, "1-2", "1-15", 1f,            "アンネ", "通常", "まずは月の奪還に向かいますよ。");
		DummyMGuideMessage.Add(list, ++num, "1-16", "1-30", 1f,           "アンネ", "通常", "次は火星ですね。どんどん行きましょう！");
		// Overlaps the entry above ("1-16" to "1-30") with a lower weight of 0.5, so several
		// messages can share a stage.
		DummyMGuideMessage.Add(list, ++num, "1-8", "1-30", 0.5f,          "サラ", "通常", "リフレクターにアリス爆弾をぶつけると\n少しずつ爆発の威力が上がるわ。\nガンガンぶつけるのよ。");
		DummyMGuideMessage.Add(list, ++num, "1-10", "1-30", 0.5f,         "ジャック", "通常", "ボスは図体がでかい奴だけじゃないぜ。\n特殊能力を持った奴もいるからな。\n気をつけな！！");
		DummyMGuideMessage.Add(list, ++num, "2-1", "2-30", 1f,            "アンネ", "通常", "今は木星に向かっています。\nずいぶん遠いですね。");
		DummyMGuideMessage.Add(list, ++num, "2-11", "2-20", 1f,           "アンネ", "通常", "この船って『ワンダーランド』って名前らしいですよ？");
		DummyMGuideMessage.Add(list, ++num, "2-4", "2-20", 0.5f,          "サラ", "通常", "リフレクターの強化はしてる？\n無強化だとそろそろきついんじゃないかしら？");
		DummyMGuideMessage.Add(list, ++num, "2-20", "2-30", 0.5f,         "ジャック", "通常", "雑魚は生物じゃない。機械人形だ。\n気にせず爆破しちまっていいぜ");
		DummyMGuideMessage.Add(list, ++num, "3-1", "3-11", 1f,            "アンネ", "通常", "ずいぶん遠くまで来ちゃいましたね。\n次の目的地は土星なんですけど\nあとどれくらいかかりますかねぇ～。");
		DummyMGuideMessage.Add(list, ++num, "3-11", "3-15", 1f,           "アンネ", "驚き", "ハートの女王が現れたと同時に、\n包囲されちゃいました。\nまずいですよ、先輩！？");
		DummyMGuideMessage.Add(list, ++num, "3-11", "3-20", 0.5f,         "ジャック", "通常", "ハートの女王？ありゃただのわがまま娘だ。\n警戒する必要はないぜ");
		DummyMGuideMessage.Add(list, ++num, "3-16", "3-20", 1f,           "アンネ", "喜び", "包囲網は何とか突破できましたね。\nさあ土星への旅を再開しましょう。");
		// A range may cross chapters. Here it runs from "3-21" to "4-5".
		DummyMGuideMessage.Add(list, ++num, "3-21", "4-5", 1f,            "アンネ", "どや顔", "トランプ軍中枢へと殴り込みです。\nこれに勝って向こうを黙らせましょう！！");
		// Inline tokens such as "(@wait 0.5)" and "(@feeling 喜び)" are stored verbatim. Add does
		// not parse them.
		DummyMGuideMessage.Add(list, ++num, "4-6", "4-10", 1f,            "アンネ", "通常", "とうとうハートの女王本人が来ましたね。\nチャンスですよ、先輩！\n(@wait 0.5)(@feeling 喜び)勝ちを拾いに行きましょう。");
		DummyMGuideMessage.Add(list, ++num, "4-11", "4-20", 1f,           "アンネ", "驚き", "いつの間にか謎の船団に包囲されてしまいました！相手の正体は気になりますが、まずは包囲を抜けましょう！！");
		DummyMGuideMessage.Add(list, ++num, "4-13", "4-20", 0.5f,         "白うさぎ", "怒り", "ジャックはならず者でございます。\n今回の騒動はすべてあの者の仕業です。\n何を企んでいることでしょうか？");
		DummyMGuideMessage.Add(list, ++num, "4-21", "4-30", 1f,           "アンネ", "驚き", "ジャックさんに水星が乗っ取られたそうです。\n急ぎ向かいましょう！！");
		DummyMGuideMessage.Add(list, ++num, "4-26", "4-30", 0.5f,         "女王", "通常", "妾のタルトにマイクロチップが隠されていたとは、まったくもって気が付かなんだわ。\n(@wait 0.5)(@feeling 怒り)なんにしても盗んだジャックは許せんのじゃ！！");
		DummyMGuideMessage.Add(list, ++num, "5-1", "5-20", 1f,            "アンネ", "通常", "水星までは時間かかりますね。\n一度金星で休憩しましょう\nたぶん、こちらも占領されてそうですが。");
		DummyMGuideMessage.Add(list, ++num, "5-1", "5-10", 0.5f,          "白うさぎ", "通常", "ワープ装置はまだ未完成の代物です。\nこの度の戦争にうまく活用するとは\nさすがジャックと言ったところでしょうか。");
		DummyMGuideMessage.Add(list, ++num, "5-13", "5-15", 0.5f,         "アンネ", "喜び", "先輩は猫と犬どちらが好きです。\nあたしは猫が大好きです。\n今度飼ってる猫お見せしますね。");
		DummyMGuideMessage.Add(list, ++num, "5-15", "5-20", 0.5f,         "女王", "通常", "お主も妾と僕らのクロケー勝負するか？\nギッタンギッタンにしてやるのじゃ。\n覚悟するといい！！");
		DummyMGuideMessage.Add(list, ++num, "5-21", "5-30", 1f,           "アンネ", "怒り", "ジャックさんまであと少しです。\nギタギタにしてあげましょうね。\n先輩！！");
		DummyMGuideMessage.Add(list, ++num, "5-25", "5-30", 0.5f,         "アンネ", "悲", "さっきのジャックさんになんか違和感が。\n先輩は何か感じませんでしたか？");
		DummyMGuideMessage.Add(list, ++num, "6-1", "6-25", 1f,            "アンネ", "驚き", "まさか、水星の方は囮で本命は\nトランプ星雲だったとは。\nジャックさんなかなかやりますね。");
		DummyMGuideMessage.Add(list, ++num, "6-1", "6-5", 0.5f,           "アンネ", "通常", "それにしてもジャックさんのロボット精巧にできてましたよね？\n(@feeling 悲)いつから入れ替わっていたのでしょうか？");
		DummyMGuideMessage.Add(list, ++num, "6-15", "6-20", 0.5f,         "アンネ", "通常", "ジャックさんは昔から変わって\nいないみたいですね。\nまあ、もし昔いい人だったとしても、\n爆破することには変わりないんですが。");
		DummyMGuideMessage.Add(list, ++num, "6-20", "6-25", 0.5f,         "白うさぎ", "通常", "ネコウモリ以外にも、トランプ星雲には\n地球上にはいない生物がおります。\nグリフォンがその代表でございますね。");
		DummyMGuideMessage.Add(list, ++num, "6-26", "6-30", 1f,           "アンネ", "通常", "宇宙要塞ジョーカーバリアを解除するため\nトランプ星雲四惑星を解放します！\nまずは女王ちゃんの星、ハート星ですね。");
		DummyMGuideMessage.Add(list, ++num, "7-1", "7-5", 1f,            "アンネ", "通常", "ハート星解放しました。\n女王ちゃん、よかったですね。\nさて、次はクラブ星です。\nちゃちゃっと取り返しましょう！");
		DummyMGuideMessage.Add(list, ++num, "7-6", "7-10", 1f,           "アンネ", "通常", "クラブ星も取り返しました。\n(@feeling 悲)つぎは・(@wait 0.3)・(@wait 0.3)・。(@wait 0.5)(@feeling 通常)\nダイヤ星ですね。\n先輩頑張りましょう！！");
		DummyMGuideMessage.Add(list, ++num, "7-6", "7-10", 1f,           "アンネ", "通常", "クラブのジャックは家庭菜園が\n趣味とのことです。\n穏やかな趣味なのですが、\nなんで反乱に協力したんでしょうか？");
		DummyMGuideMessage.Add(list, ++num, "7-11", "7-15", 1f,          "アンネ", "通常", "ダイヤ星無事奪還です。\n後はスペード星だけですね。\nこのまま一気に行きましょう！！");
		DummyMGuideMessage.Add(list, ++num, "7-11", "7-15", 1f,          "アンネ", "通常", "ダイヤのジャックはビーズ細工が\n趣味らしいですね。\n顔に似合わず可愛らしい趣味ですね。");
		DummyMGuideMessage.Add(list, ++num, "7-16", "7-20", 1f,          "アンネ", "通常", "宇宙要塞ジョーカーまで到達しました。\nハートのジャックさんとの決着です。\n先輩！負けないでください！！");
		DummyMGuideMessage.Add(list, ++num, "7-16", "7-20", 1f,          "アンネ", "通常", "スペードのジャックはあんな口調で軍部の\nトップとのことですよ。\nこれまた似合いませんねぇ。");
		// Null ids concatenate to just "stage" in Add, because C# treats null as empty in string
		// concatenation. Both lookups therefore get the same key and differ only in the 0 and
		// 999999 arguments.
		DummyMGuideMessage.Add(list, ++num, null, null, 0.3f,            "アンネ", "喜び", "さあ、先輩！\n張り切って行きましょう！！");
		return list;
	}

	/// <summary>
	/// Copies the arguments into a fresh MGuideMessage and appends it. Only the two stage ids are
	/// transformed; weight, speaker, feeling and text are stored as given.
	/// </summary>
	private static void Add(List<MGuideMessage> list, int recordId, string minStageId, string maxStageId, float weight, string charName, string feeling, string text)
	{
		MGuideMessage mGuideMessage = new MGuideMessage();
		mGuideMessage.recordId = recordId;
		// The "stage" prefix forms the lookup key, so "1-15" is looked up as "stage1-15". The
		// second argument is 0 for the lower bound.
		mGuideMessage.minStageIndex = StageInfoFunc.GetStageIndex("stage" + minStageId, 0);
		// The upper bound makes the same kind of call but passes 999999 as its second argument
		// instead of 0.
		mGuideMessage.maxStageIndex = StageInfoFunc.GetStageIndex("stage" + maxStageId, 999999);
		mGuideMessage.weight = weight;
		mGuideMessage.charName = charName;
		mGuideMessage.feeling = feeling;
		mGuideMessage.text = text;
		list.Add(mGuideMessage);
	}
}
