/*
 * Builds a fixed, hard-coded set of MNowLoading records and returns them as one list. The records
 * come in three kinds: text tips that show a 2D image, text tips that show a 3D model, and manga
 * pages. GetDataList makes one helper call per entry, passing the shared list and a counter that
 * it increments before each call, so each record's recordId equals its 1-based position in the
 * list. Each helper turns a stage id string into minStageIndex through
 * StageInfoFunc.GetStageIndex, fills only the fields its kind of record uses, and appends the
 * record. Nothing is cached, so every call to GetDataList builds new record objects.
 */
using System.Collections.Generic;

/// <summary>
/// The class keeps no state. The constructor does nothing, and all data comes from the static
/// GetDataList, so callers never need an instance.
/// </summary>
public class DummyMNowLoading {

    /// <summary>
    /// This constructor is empty, so creating an instance neither builds nor stores the list.
    /// </summary>
    public DummyMNowLoading() {
    }

    /// <summary>
    /// Returns a new list on every call, in exactly the order of the helper calls below, so records
    /// from one call share no objects with records from another. No entry is checked for a
    /// duplicate title, stage id or image path, and several of these repeat in the data below.
    /// </summary>
    public static List<MNowLoading> GetDataList() {
        // The list starts empty with no reserved capacity and grows by one element for each helper
        // call.
        var list = new List<MNowLoading>();
        // Every entry below shares this counter and passes ++recordId, so the value is raised
        // before the helper sees it. The first entry therefore gets 1, not 0. Because ids follow
        // source position, inserting or removing an entry shifts the id of every entry after it.
        var recordId = 0;

        //-------------------------------------------------- ゲーム内人物敵①
        AddTips(list, ++recordId, "stage1-10", "Sprites/Enemies/Enemy0010", 0.4f,
            "ボス",
            "周りの艦を指揮している存在。\nボスを倒すと辺り一帯を制圧できる。\n非常に頑丈で、特殊な能力を所持しており、\n一筋縄ではいかない。"
        );
        // This is the first model-based entry and the second record overall, so it receives
        // recordId 2. The integer literal 1 goes to a float parameter and is widened to 1.0f, and
        // the final 0 is stored as modelAngle.
        AddModelTips(list, ++recordId, "stage1-6", "Model/Gimmicks/Mine1", 1, 0,
            "地雷",
            "決められた回数上を通ると爆発する爆弾。\n船内に張り巡らされており、\n船内探査の邪魔になるので早急に除去しよう。"
        );
        // Here the scale is below 1 and the angle is 45. AddModelTips copies both values into the
        // record unchanged and checks neither one.
        AddModelTips(list, ++recordId, "stage1-8", "Model/Gimmicks/CoreBlock", 0.95f, 45,
            "コア",
            "敵艦のエネルギー源。\n艦内すべてのコアを破壊すると、\n艦はエネルギー源を失い、停止する。"
        );
        AddModelTips(list, ++recordId, "stage1-23", "Model/Gimmicks/Detonator", 1, 0,
            "オブジェクト：溶岩",
            "ハートの女王の観賞用に\n設置された煮えたぎるマグマ。\n冷やせば固まって通れるようになる。"
        );
        AddModelTips(list, ++recordId, "stage3-2", "Model/Gimmicks/IceBlock2", 1, 45,
            "オブジェクト：氷ブロック",
            "巨大な氷の塊。\n表面がツルツルで、いったん滑ると\n何かにぶつかるまで進み続ける。\n元は女王にかき氷を作るための氷だった。"
        );
        AddModelTips(list, ++recordId, "stage1-13", "Model/Gimmicks/MoveFloor", 1, 0,
            "オブジェクト：べルトコンベア",
            "船内に張り巡らされた動く床。\n矢印のついた方向に移動する。\nものぐさな王女のために設置された。"
        );
        AddModelTips(list, ++recordId, "stage2-2", "Model/Gimmicks/Mushroom", 1, 60,
            "オブジェクト：キノコ",
            "船内に生えた増殖し続ける大きなキノコ。\nトランプ軍が開発した脅威の生物兵器。\n毒はないが、すごい勢いで増殖する。\n放置するとひどいことになるため、\n積極的に破壊しよう。"
        );
        // Stage ids may repeat across entries. stage2-12 appears again a few entries later, and
        // stage3-22 is used three times in this block. Nothing requires stage ids to be unique.
        AddModelTips(list, ++recordId, "stage2-12", "Model/Gimmicks/BlockMaker", 1, 0,
            "オブジェクト：射出装置",
            "物資を射出ための装置。\n物資を遠くに運ぶために作られたが、\n勢いが強すぎてぶつかるまで止まらない。\n射出されるモノは上部のラベルで判別可能。"
        );
        AddModelTips(list, ++recordId, "stage3-22", "Model/Gimmicks/SwitchFloor", 1, 0,
            "オブジェクト：スイッチ",
            "通過するとON、OFFを切り替えるスイッチ。\n主にバリアの開閉に使われるが、\n設置したすべてをONにする必要があるため、\nトランプ兵も解除に苦労するとかしないとか。"
        );
        AddModelTips(list, ++recordId, "stage5-1", "Model/Gimmicks/Warp3D", 1, 45,
            "オブジェクト：ワープ装置",
            "船内に用意された小型のワープ装置。\n乗ったモノを別のワープ装置へと転移させる。\n3つ以上ある場合、混線することがしばしば。"
        );
        AddModelTips(list, ++recordId, "stage2-12", "Model/Gimmicks/Obstacle3_1", 1, 45,
            "オブジェクト：白バラ",
            "長きにわたる品種改良により、\n驚くほど大きなバラが完成した。\nただ、赤くないそれだけの理由で、\n障害物として扱われている悲しき存在。"
        );
        AddModelTips(list, ++recordId, "stage1-20", "Model/Gimmicks/Obstacle2_5", 1, 60,
            "オブジェクト：ケーキ",
            "お菓子が大好きな女王のために、\n大きなケーキを作ったのはいいが、\n何を失敗したのか、\n硬くて食べられるようなものではなかった。\n仕方がないので隔壁として使うことにした。"
        );
        AddModelTips(list, ++recordId, "stage3-22", "Model/Gimmicks/BarrierMachine", 1, 60,
            "オブジェクト：バリア制御装置",
            "バリアを発生させ制御している装置。\n非常に脆く少しの衝撃で壊れてしまう。\nワレモノにつき、取り扱い注意！！"
        );
        AddModelTips(list, ++recordId, "stage4-2", "Model/Gimmicks/Mirror", 1, 45,
            "オブジェクト：トランプ機兵量産装置",
            "トランプ機兵を量産装置。\n床に設置するが鏡のような見た目をしている。\n現在はコストの関係上、\nデュースしか量産することができない。"
        );
        // Explanation strings use \n for line breaks inside a single string literal. The helper
        // stores the text exactly as written, with no wrapping or trimming.
        AddModelTips(list, ++recordId, "stage1-3", "Model/Gimmicks/ForbiddenFloor", 1, 0,
            "オブジェクト：禁止タイル", 
            "「ここにはリフレクターを設置できません。\n電磁波だったり、振動だったり。\nスキャンの結果そのように判断しました。\n分かりやすいようにバツつけておきますね」\nby アリス爆弾制御端末"
        );
        AddModelTips(list, ++recordId, "stage3-22", "Model/Gimmicks/BarrierFloor", 1, 60,
            "オブジェクト：バリア",
            "すべての攻撃をシャットアウト！！\nこのバリアさえあれば大事なものに\n触れられることはなくなります。\n解除はスイッチかバリア制御装置で。"
        );
        AddModelTips(list, ++recordId, "stage1-12", "Model/Gimmicks/SpringFloor", 1, 0,
            "オブジェクト：バネ付きタイル",
            "高いところにパッと移動できるように、\n設置されたバネ付きのタイル。\nただ、着地点が安定しないのが玉に瑕。\n素直に階段や梯子を使った方がよさそうだ。"
        );
        AddModelTips(list, ++recordId, "stage1-22", "Model/Gimmicks/Pipe_L", 1, 0,
            "オブジェクト：L字パイプ",
            "直線のパイプ同士を連結し、\n90度曲げるために利用されるパイプ。\n内部はなだらかな曲線を描いており、\n中を通る物体に負担をかけず、\nその進行方向を曲げることができる。"
        );
        AddModelTips(list, ++recordId, "stage1-22", "Model/Gimmicks/Pipe_I", 1, 0,
            "オブジェクト：パイプ",
            "液体や気体を搬送するために\n船のいたるところに配置されている。\nただ、予備品が船内に転がっているのは\nいかがなものだろうか。\n転がらないように固定はせれているが……。"
        );
        AddModelTips(list, ++recordId, "stage2-22", "Model/Gimmicks/FloatMine", 1, 60,
            "オブジェクト：機雷",
            "猛威を振るうアリス爆弾に対抗するために、\n急ぎ制作された爆弾。\nアリス爆弾がぶつかると自爆し、\nアリス爆弾を誘爆させる。"
        );
        // This is the last model entry of the block. Counting up by one from recordId 2, it
        // receives 21, so the next image entry gets 22.
        AddModelTips(list, ++recordId, "stage2-18", "Model/Gimmicks/TresureBox", 1, 30,
            "オブジェクト：プレゼントボックス",
            "女王への献上品が船内に放置されていた。\nせっかくなので利用させてもらおう。\n敵艦を爆破するのに利用できるモノが、\n中に入っていることだろう。"
        );

        //-------------------------------------------------- ゲーム内人物敵②
        AddTips(list, ++recordId, "stage1-3", "Sprites/Actors/operator_normal", 0.2f,
            "人物紹介：アンネ・リリエンタール",
            "地球軍の新人職員で、\n今回の作戦で抜擢されたオペレーター。\n持ち前の明るさで皆を元気づける頑張り屋。"
        );
        // Worked id: the model block ends at 21, the first character entry takes 22, and this call
        // receives 23.
        AddTips(list, ++recordId, "stage1-7", "Sprites/Actors/mechanic_normal", 0.2f,
            "人物紹介：サラ・リヴィエ",
            "艦の主任整備士で整備、開発を担当している。\n輸送艦ワンダーランドのムードメーカー。\n面倒見の良いお姉さんで、\nその性格ゆえか艦内でも人気が高い。"
        );
        // This entry and the next have the same title but different images and stage ids. Both
        // remain separate records with their own ids, because the list is never deduplicated by
        // title.
        AddTips(list, ++recordId, "stage1-9", "Sprites/Actors/jack_normal", 0.2f, 
            "人物紹介：ハートのジャック",
            "地球連合に技術提供をした宇宙人。\n攻めてきた宇宙人と同種族らしいが、\n地球人に対して敵意はなく友好的。\nアドバイザーという立場で、\nワンダーランドに乗船している。"
        );
        AddTips(list, ++recordId, "stage4-13", "Sprites/Actors/jack_happy", 0.2f, 
            "人物紹介：ハートのジャック",
            "トランプ星雲転覆を企む宇宙人。\n地球軍とハート軍をぶつけ、\n戦力を消耗させ発起。\nトランプ星雲を制圧する計画を実行した。"
        );
        AddTips(list, ++recordId, "stage3-10", "Sprites/Actors/queen_anger", 0.2f, 
            "人物紹介：ハートの女王",
            "赤いドレスと身にまとった侵略者のリーダー。\n見た目は可愛らしい女の子なのだが、\n言動に不可解な部分が多く、\n現時点では交渉さえできない。"
        );
        // This entry has the same title as the one above but a different image and stage id. As
        // with the earlier pair, both stay in the list.
        AddTips(list, ++recordId, "stage4-13", "Sprites/Actors/queen_normal", 0.2f, 
            "人物紹介：ハートの女王",
            "王位を継いだばかりのトランプ星雲の君主。\nわがままで傲慢な性格だが根は優しい。\n地球と和解してからはワンダーランドにて、\nよくサラに餌付けされている。"
        );
        AddTips(list, ++recordId, "stage4-13", "Sprites/Actors/rabbit_special", 0.2f,
            "人物紹介：白ウサギ",
            "ハートの女王の身回りを世話する補佐官。\n女王の行動の後始末に手を焼いている。\n丁寧な口調で話すが、\n女王に対する態度からは、\n女王への敬意の欠片も感じられない。"
        );

        //-------------------------------------------------- リフレクターの紹介
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0001", 0.8f,
            "リフレクター：マーマレードのビン",
            "耐久を犠牲に加速性能を高めたリフレクター。\n使い勝手は悪いが、敵の爆破に最適。\n「壊れモノにつき取扱注意！！」"
        );
        // Most entries in this block share stage id stage1-3 and scale 0.8f. The stage id is still
        // converted separately on every call, once per record.
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0002", 0.8f,
            "リフレクター：３本足のガラステーブル",
            "基本形を目指して作られたリフレクター。\n特殊な力はないが、耐久度と加速性能が\nバランスよく調整されている。\n「３本足だからバランスには苦労したわ」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0003", 0.8f,
            "リフレクター：議事の石板",
            "強固\nそれだけにこだわって作られたリフレクター。\nそのため、加速性能はお察しである。\n「どっちとも最強なんて馬鹿げているわ」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0004", 0.8f,
            "リフレクター：ダイナ",
            "究極を突き詰めたリフレクター。\n極めて有用だが、素材が稀有のため、\n強化が困難なのが欠点。\n「猫の手も借りたいくらいだけど、\n猫って気まぐれなのよね」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0005", 0.8f,
            "リフレクター：メイドのメアリー",
            "特殊エネルギーを内蔵したリフレクター。\nアリス爆弾を反射する際に、\nエネルギーをアリス爆弾に注入することで、\nわずかながら爆発力を上げられる。\n「さりげない気使い。まさにメイドね！」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0006", 0.8f,
            "リフレクター：３月ウサギ",
            "エネルギー内蔵型リフレクターの第２弾。\nわずかながらエネルギー注入量の増量に成功。\nあと少しで倒せなかった敵もこれで一撃。\n「この爆発力。まさに狂っているわね」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0007", 0.8f,
            "リフレクター：トカゲのビル",
            "自己修復機能がついており、\n修理や整備が必要ないリフレクター。\n他のリフレクターの整備を優先できる。\n「この子もかわいそうよね。\nテストと称して何回も破壊されてるもの」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0008", 0.8f,
            "リフレクター：眠りネズミ",
            "自己修復機能を強化した結果、\n他のリフレクターにも干渉できるように、\nなってしまったリフレクター。\n同時に２つまで修復可能。\n「壊れないと修理してくれないのが難点ね」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0009", 0.8f,
            "リフレクター：濡れネズミ",
            "アリス爆弾を規定回数反射したら、\n爆発するリフレクター。\n爆発に多くのエネルギーを使用するため、\n加速性能はあまり高くない。\n「何度もぶつけられれば、怒って当然よ」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0010", 0.8f,
            "リフレクター：帽子屋",
            "範囲が広くなった爆弾型リフレクター。\n若干爆発の威力は落ちているが、\nそれを補って余りあるほどの爆発範囲である。\n「爆発後の静寂はまさに時間が\n止まったような感じね」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0011", 0.8f,
            "リフレクター：水パイプ",
            "破壊されると周囲に特殊な粒子を\n散布するリフレクター。\nその粒子は敵にまとわりつき、\n動きを阻害する。\n「ナノマシンなんだけど、煙に見えるわね」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0012", 0.8f,
            "リフレクター：公職夫人の料理人",
            "行動妨害型のリフレクター強化版。\n希少素材を使用することで、\n妨害粒子の散布範囲を広げた。\n「あの娘の料理ってたまに危険なのよ」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0013", 0.8f, 
            "リフレクター：石を積んだ手押し車",
            "二つに分割して使用するリフレクター。\n収納スペースや整備の手間が一つ分で済み、\n二つ分の働きを見せてくれる。\nただし、耐久は期待してはいけない。\n「景気がいいならもっと増やせるのにね」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0014", 0.8f,
            "リフレクター：ドードー",
            "分割数が二つから三つに強化された、\n分割型のリフレクター。\n耐久は少し減少したが数は正義。\n「この子の効果がわからないって？\nそんなの実際に試してみればいいのよ」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0015", 0.8f,
            "リフレクター：代用ウミガメ",
            "アリス爆弾を右に曲げるリフレクター。\nかなり無茶なことを実現するため、\n希少な資源をふんだんに使っている。\n「ちょっと馬鹿げた性能になったわね。\nやり過ぎかしら」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0016", 0.8f,
            "リフレクター：チェシャネコ",
            "アリス爆弾を避ける画期的なリフレクター。\nさすがに避けてばかりでは意味がないので、\n１回しか避けないように調整した。\n「この子は面白いわよ。猫のような\n身のこなしで避けるのよ。アリスを。」"
        );
        // The scale of 0.9f differs from the 0.8f of neighbouring entries. Each entry's scale is
        // independent and is copied straight into its record.
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0017", 0.9f,
            "リフレクター：ハートの女王",
            "アリス爆弾を反射しない変なリフレクター。\n衝突するとアリス爆弾ごと爆発する。\n使いにくいが使いこなすことができれば、\n大きな力になることだろう。\n「わがままな女王様って萌えるわよね～」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0018", 0.8f,
            "リフレクター：赤いペンキ",
            "配備することでアリス爆弾の進路ガイドを、\n伸ばすことができるリフレクター。\nリフレクター本体には特殊な力はないが、\nその分のエネルギーを進路計算に回した。\n「ガイドは当初赤色にする予定だったの」"
        );
        // The integer literal 1 reaches the float imageScale parameter through implicit conversion
        // and is stored as 1.0f.
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0019", 1,
            "リフレクター：シロウサギ",
            "ガイド延長タイプのリフレクター第２弾。\nガイドの長さは他と変わらないが、\n他のと同時に配備することで、\nガイドをより伸ばすことができる。\n「案内役が白ウサギとか少し不安ね」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0020", 0.8f,
            "リフレクター：謎の小瓶",
            "とある飲料メーカーとのコラボで\nデザインされたリフレクター。\nこれを配備するとなぜか戦闘評価が増える。\n「飲んでってだけしか書かれていないんじゃ、\n怖くて飲めないわよね？」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0021", 0.8f,
            "リフレクター：侯爵夫人",
            "あるおもちゃメーカーがスポンサーとなり、\n人形と同時に開発されたリフレクター。\nこれを配備することで戦闘評価が上がる。\n「公爵夫人をかわいくとか。\n無茶ぶりにもほどがあるわ」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0022", 0.8f,
            "リフレクター：タルト",
            "事前に入手したエネルギー結晶を、\n内蔵してあるリフレクター。\n破壊されると同時に飛び出す。\n「タルトの中身が何かも重要よね？」"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0023", 0.8f,
            "リフレクター：グリフォン",
            "周囲の特殊エネルギーを吸収し、\n結晶化させるリフレクター。\n破壊されると同時に精製した結晶を吐き出す。\n「仕方ないじゃない？\nグリフォンなんて見たことないもの」"
        );
        
        //-------------------------------------------------- 勢力紹介
        AddTips(list, ++recordId, "stage1-3", "Sprites/Actors/operator_happy", 0.2f,
            "勢力紹介：地球軍",
            "地球外進出という人類の夢を実現するために、\n設立された国連の宇宙開発機構。\nトランプ軍の出現以降、\n『地球軍』と呼ばれるようになった。"
        );
        // This entry reuses the image path and scale of the method's first entry. Identical image
        // paths are allowed and produce independent records.
        AddTips(list, ++recordId, "stage1-3", "Sprites/Enemies/Enemy0010", 0.4f,
            "勢力紹介：謎の宇宙船団",
            "突如、太陽系への侵攻を開始した艦隊。\nその目的、意図はわかっていない。\n不思議の国のアリスの人物などに、\n酷似した容姿の者が多く見受けられる。"
        );
        // A scale of 0.18f is stored exactly as given. AddTips copies imageScale into the record
        // with no clamping or range check.
        AddTips(list, ++recordId, "stage4-16", "Sprites/Actors/queen_happy", 0.18f,
            "勢力紹介：トランプ軍",
            "突如、地球圏への侵攻を開始した艦隊。\nハートのジャックに騙されたことが分かり、\n地球側との和解が成立。\n協力してジャック反乱軍を鎮圧することに。"
        );
        AddTips(list, ++recordId, "stage4-16", "Sprites/Actors/jack_happy", 0.2f,
            "勢力紹介：ジャック反乱軍",
            "ジャックと同時に発起した反乱兵たち。\n反乱軍と言っても、\n意思統一されているわけではなく、\nジャックに巧く言い包められた者がほとんど。"
        );

        //-------------------------------------------------- アイテムの紹介
        AddTips(list, ++recordId, "stage1-3", "Sprites/FieldItems/FieldItem0001", 0.8f,
            "フィールドアイテム：インスタントボム",
            "敵船内にあった爆発物。\nアリス爆弾がぶつかった際の衝撃によって\n爆発し周囲に破壊をまき散らす。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/FieldItems/FieldItem0002", 0.8f,
            "フィールドアイテム：チャージタンク",
            "特殊エネルギーが詰まった燃料タンク。\nその量は莫大で、取得時点で、\n溜めたエネルギーが倍近くになるだろう。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/FieldItems/FieldItem0003", 0.8f,
            "フィールドアイテム：リペアキット",
            "アリス爆弾を修理するための資材\n取得するとアリス爆弾の自己修復機能で\n自身を修理でき\n爆発回数を一回増やすことができる"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/FieldItems/FieldItem0004", 0.8f,
            "フィールドアイテム：ドリルユニット",
            "ドリルは男のロマン。\n敵を貫通する。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/PersonalItem/personalitem0011", 0.8f,
            "所持アイテム：エネルギーパック",
            "敵船残骸の特殊エネルギーをかき集め、\n何とか結晶化させるまで至った。\n戦闘開始直後、敵船内に射出し、\nアリス爆弾の補助に使用する。\n設置場所は指定できないが合計３つ射出する。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/PersonalItem/personalitem0012", 0.8f,
            "所持アイテム：アイテムセット",
            "味方からの支援物資。\nアリス爆弾の突入と同時に、\n合計３つのアイテムを敵船に打ち込む。\nその時、準備できたものを使用するため、\n何が来るかはランダムである。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/PersonalItem/personalitem0013", 0.8f,
            "所持アイテム：チューニング",
            "アリス爆弾をチューニングし、\n爆発力を１．５倍に底上げした。\nアリス爆弾にかなりの負担をかけるため、\n一戦闘中のみしか効果はない。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/PersonalItem/personalitem0021", 0.8f,
            "所持アイテム：パラライズ",
            "周囲に電撃をまき散らす特殊爆弾。\n狙った敵を電撃により麻痺させる。\n少しの間、敵の能力や移動を制限できる。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/PersonalItem/personalitem0022", 0.8f,
            "所持アイテム：スモールミサイル",
            "爆弾の技術を応用して造られた追尾ミサイル。\n小型であるため、敵自体は破壊できないが、\nリフレクターやオブジェクトは十分破壊可能。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/PersonalItem/personalitem0023", 0.8f,
            "所持アイテム：エネルギータンク",
            "作成したエネルギー結晶を任意の場所に、\n打ち込めるようカプセル状の装置で覆った物。\n砲手の望むところにエネルギー結晶を配置。\n装置にコストがかかるため、\n一つしか配置できない。"
        );

        //-------------------------------------------------- デフォの小ネタ
        AddTips(list, ++recordId, "stage1-3", "Sprites/Tips/energy", 1.5f,
            "特殊エネルギー",
            "トランプ星雲で使用されている\n地球では未知のエネルギー。\nトランプ軍の技術を支えている重要資源。\nジャックによる技術提供により、\n地球側でも利用できるようになった。"
        );
        // This is the first of four consecutive entries with the same title and image. Only this
        // one has a different stage id, and the text differs in each, so all four remain distinct
        // records with consecutive ids.
        AddTips(list, ++recordId, "stage1-1", "Sprites/Tips/AliceBomb", 0.3f,
            "アリス爆弾　（A.L.I.C.E）",
            "トランプ軍技術を応用し開発した\n特殊エネルギー吸収爆弾。\n特殊エネルギーを吸収して爆発力を高める。\n安全装置がついており、\n基本敵にぶつかるまで爆発しない。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Tips/AliceBomb", 0.3f,
            "アリス爆弾　（A.L.I.C.E）",
            "対トランプ軍最終兵器として開発された爆弾。\nトランプ星雲出身宇宙人である\nハートのジャック氏の協力のもと、\n何とか完成へとこぎつけた。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Tips/AliceBomb", 0.3f,
            "アリス爆弾　（A.L.I.C.E）",
            "より効率的にエネルギーを集めるため、\n障害物を検知し、自動で曲がる仕組みにした。\n曲がる方向を左折にするか右折にするかは、\n名称をＡＬＩＣＥとしたい開発者の\nごり押しで決まった。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Tips/AliceBomb", 0.3f,
            "アリス爆弾　（A.L.I.C.E）",
            "アリス爆弾の正式名称は、\nAutomatic turn Left Impact Charge high Explosive Bombであるが、\nいくつかの単語の頭文字をとって、\nALICE爆弾と呼ばれるようになった。"
        );
        // These general entries reuse images from the reflector block above. Only their title,
        // text, stage id and recordId set them apart from those earlier records.
        AddTips(list, ++recordId, "stage1-2", "Sprites/Reflectors/Reflector0014", 0.8f,
            "リフレクター",
            "アリス爆弾の進行方向に置き、\n任意の場所で左に曲げるための障害物。\n輸送艦ワンダーランドより射出する。\nかなりの速度でアリス爆弾がぶつかるため、\n数回ぶつかったら壊れてしまう。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0015", 0.8f,
            "リフレクター",
            "リフレクターはアリス爆弾の動きを阻害しない\n程度に特殊エネルギーを吸収し動作している。\nアリス爆弾加速機能や個別能力は、\nそのエネルギーによって稼働している。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0016", 0.8f,
            "リフレクター",
            "リフレクターには注目すべき数値が2つある。\n反射回数とダメージボーナスである。\nこれらは強化によって上昇する。\nリフレクターはこまめに強化すべきだろう。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0019", 0.8f,
            "リフレクターの強化（レベルアップ）",
            "リフレクターは同じリフレクターを規定数\n所持している場合強化することが可能。\n必要数は回数を重ねるごとに増えていく。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0001", 0.8f,
            "リフレクターのレアリティ",
            "リフレクターは希少度によりノーマル（N）、\nレア（R）、スーパーレア（SR）、\nワンダーレア（WR）の４種に分類される。\n最も希少なのはWRだが、\nすごい力を秘めているとの噂である。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Reflectors/Reflector0017", 0.8f,
            "『ワンダーレア』リフレクター",
            "『ワンダーレア』のリフレクターは\n強大な力を秘めているが、\n常人では扱いきれないほど特異である。\nその一方で使いこなせれば、\n大きな助けとなってくれることだろう。"
        );
        AddTips(list, ++recordId, "stage2-16", "Sprites/Enemies/Enemy0001", 0.8f,
            "トランプ機兵",
            "トランプ軍の主戦力。\nトランプを模した機械人形で、\n非常に強固な装甲を持っているため、\n生半可な武装では破壊できない。"
        );
        AddTips(list, ++recordId, "stage2-16", "Sprites/Tips/destoryer", 0.5f,
            "トランプ艦",
            "地球軍の制圧対象であるトランプ軍の宇宙船。\n地球軍とは違い、戦闘用に作られた宇宙船で、\n普通に撃ち合っては地球側に勝ち目はない。"
        );
        // This is the only model-based entry in this section. It is built with AddModelTips, so it
        // carries modelPath, modelScale and modelAngle instead of imagePath and imageScale.
        AddModelTips(list, ++recordId, "stage1-5", "Model/Gimmicks/Obstacle1_1", 1, 45,
            "オブジェクト",
            "トランプ兵がアリス爆弾の侵攻を防ぐため、\n戦艦内部の各所に配置した罠。\n様々な種類の妨害手段がある。"
        );
        AddTips(list, ++recordId, "stage2-10", "Sprites/Tips/ship_sd_blue", 0.7f,
            "輸送艦ワンダーランド",
            "従来の輸送艦を改造して造られた、\nアリス爆弾を輸送、射出するための輸送艦。\nその場で修理、開発が行えるほど、\n設備が整っている。"
        );
        // Image paths come from several different folders. imagePath is stored as an opaque
        // string, and nothing here checks that it refers to an existing asset.
        AddTips(list, ++recordId, "stage1-3", "Sprites/PersonalItem/personalitem0002", 0.8f,
            "所持アイテム",
            "本部からの支給される戦闘用の物資。\n多大なコストが掛かるため多用できないが、\nどれも絶大な効果を持つものばかりである。\nいざという時に使用しよう。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/FieldItems/FieldItem0001", 0.8f,
            "フィールドアイテム",
            "敵宇宙船内から稀に発見されるアイテム。\n戦闘に有利に働くことが多いため、\nそれら使えるようアリス爆弾を調整した。\nそのため、アリス爆弾と接触することにより、\n自動でアイテムの効果が発動する。"
        );
        AddTips(list, ++recordId, "stage1-3", "Sprites/Tips/Crystal", 0.75f,
            "エネルギー結晶",
            "特殊エネルギーが凝縮し結晶化したもの。\n自然に発生することはめったにない。\nアリス爆弾に取り込むことで爆発の範囲を\n広げることができる。"
        );
        // The closing parenthesis sits on the explanation line, but the argument order is
        // unchanged: id, stage id, image path, scale, title, explanation.
        AddTips(list, ++recordId, "stage1-3", "Sprites/Tips/20160613_emergencybottan", 1f, 
            "緊急停止",
            "アリス爆弾には緊急停止スイッチが存在する。\n遠隔操作のため、押してから停止するまでに、\n多少のタイムラグが発生する。\n慣れれば任意の場所で止められる\nかもしれないが、あまりお勧めしない。");
        AddTips(list, ++recordId, "stage1-3", "Sprites/Tips/s", 0.8f,
            "スコア",
            "戦闘はいくつかの項目で評価されている。\n項目ごとに数値化され戦闘後に合計される。\n合計得点によってランクがつけられるが、\n最高ランクのSをとることは難易度が高い。");
        AddTips(list, ++recordId, "stage1-3", string.Empty, 1, 
            "ダメージボーナス",
            "リフレクターのアリス爆弾加速機能により、\n上昇した威力を数値化したもの。\n取得したエネルギー量と掛け合わせることで、\n爆発のダメージを算出することができる。");
        
        //-------------------------------------------------- 敵雑魚（トランプ機兵）
        AddTips(list, ++recordId, "stage1-3", "Sprites/Enemies/Enemy0001",
            0.8f,
            "ザコ：デュース",
            "クラブの２のトランプ機兵。\n戦闘だけでなく雑用もこなす汎用型。\nその分戦闘能力は低くすぐやられてしまう。\n質を量で補うタイプの機兵である。");
        // This is the same AddTips call written one argument per line. The two strings after the
        // scale are the title and then the explanation, and swapping them would still compile, so
        // their order must be kept by hand.
        AddTips(
            list, 
            ++recordId, 
            "stage1-6",
			"Sprites/Enemies/Enemy0002", 
            0.8f,
			"ザコ：トレイ",
			"ダイヤの３のトランプ機兵。\nデュースよりも装甲が厚くなっているが、\nやはり戦闘能力は高くない。\n普段は危険箇所での作業に従事する。");
		AddTips(
            list, 
            ++recordId, 
            "stage1-28", 
            "Sprites/Enemies/Enemy0003",
			0.8f,
			"ザコ：ケイト",
			"スペードの４のトランプ機兵。\n移動力向上のため、\n足にキャタピラが取り付けられた。\n余り早く動けないことが悩みの種");
		AddTips(
			list, 
			++recordId, 
			"stage2-18", 
			"Sprites/Enemies/Enemy0004", 
            0.8f,
			"ザコ：シンク",
			"ハートの５のトランプ機兵。\nケイトよりキャタピラと装甲を強化された。\nより早く動け、より硬くなった。\nケイトの恨みがましい視線が痛い日々。");
		AddTips(
			list, 
			++recordId, 
			"stage3-10", 
			"Sprites/Enemies/Enemy0005", 
            0.8f,
			"ザコ：サイス",
			"クラブの６のトランプ機兵。\nデュースに大型の装甲を取り付けた。\n後から取り付けた装甲は独立しており、\n破損がひどくなると動きが阻害される前に、\n装甲を分離しデュースに戻る。");
		AddTips(
			list, 
			++recordId, 
			"stage4-3", 
			"Sprites/Enemies/Enemy0006", 
            0.8f,
			"ザコ：セブン",
			"ダイヤの７のトランプ機兵。\n装甲を強化し巨大なハンマーを持たせた。\n近づいてきた敵を吹き飛ばす。");
		AddTips(
			list, 
			++recordId, 
			"stage5-12", 
			"Sprites/Enemies/Enemy0007", 
            0.8f,
			"ザコ：エイト",
			"スペードの８のトランプ機兵。\n装甲を強化し大きな盾を装備した。\n特別な能力はないが、耐久が異常に高い。\n爆破するのに苦労するだろう。");
		AddTips(
			list, 
			++recordId, 
			"stage6-2", 
			"Sprites/Enemies/Enemy0008", 
            0.8f,
			"ザコ：ナイン",
			"スペードの９のトランプ機兵。\nセブンに移動できるようキャタピラを付けた。\n移動してから邪魔なものを吹き飛ばすという、\nなかなか厄介な動きをしてくる。\n優先的に爆破すべき。");
		AddTips(
			list, 
			++recordId, 
			"stage7-2", 
			"Sprites/Enemies/Enemy0009", 
            0.8f,
			"ザコ：テン",
			"ハートの１０のトランプ機兵。\n元は物資輸送用に製作されたが、\n戦闘にも活用できることが分かり、\n今回の戦いに引っ張り出してきた。\n破壊されるとその場に袋の中身をばらまく。");

		//-------------------------------------------------- ボス
		AddTips(list, ++recordId, "stage3-20", "Sprites/Enemies/Enemy0010", 0.4f,
            "ボス：エース",
            "ハートのＡのトランプ機兵。\nトランプ機兵のエースオブエース。\n大きく強靭な体躯で相対する者を圧倒する。\n敵を妨害するため、障害物を設置するなど、\n勝つために手段を択ばない。");
		// Record order follows source position, not stage progression. This entry's stage id is
		// stage1-30, which comes before the stage3-20 of the entry above, yet it receives the
		// higher recordId.
		AddTips(list, ++recordId, "stage1-30", "Sprites/Enemies/Enemy0011", 0.4f,
            "ボス：ドードー",
            "トランプ軍の切り込み隊長。\n足は速いが飛べないので、\nジェットパックを背負っている。\nただし、制御できていないため、\nよく壁にぶつかっては目を回している。");

		//-------------------------------------------------- ボス②
		AddTips(list, ++recordId, "stage2-10", "Sprites/Enemies/Enemy0012", 0.3f, 
			"ボス：イモムシ",
			"いつもグータラしているが一応隊長格。\n長身な体を生かした行動阻害が得意技。\n見た目に似合わず思ったより動ける。\nいつも吸っている水たばこが、\nドーピングではないかと疑われている。");
		AddTips(list, ++recordId, "stage2-30", "Sprites/Enemies/Enemy0013", 0.3f, 
			"ボス：侯爵夫人",
			"麗しき女指揮官。\n不動将軍と呼ばれ、座ったまま戦闘を行う。\n座っている椅子には敵に囲まれたときに、\n衝撃波を出して敵を吹き飛ばす機能がある。");
		AddTips(list, ++recordId, "stage3-30", "Sprites/Enemies/Enemy0014", 0.8f,
			"ボス：三月ウサギ",
			"通称『戦闘狂』\nマッドティーパーティー三人衆の一人。\n手に持った武器で近くのものをフっ飛ばす。");
		AddTips(list, ++recordId, "stage3-30", "Sprites/Enemies/Enemy0015", 0.8f,
			"ボス：帽子屋",
			"通称『甘味狂い』\nマッドティーパーティー三人衆の一人。\n甘いものが大好きで常に持ち歩いている。\n戦闘中も手放さず、敵側にも勧めてくる。\n正直に言って障害物にしかならないが……。");
		AddTips(list, ++recordId, "stage3-30", "Sprites/Enemies/Enemy0016", 0.8f,
			"ボス：眠りネズミ",
			"通称『眠り姫』\nマッドティーパーティー三人衆の一人。\n改造サービスワゴンの上で常に寝ている。\nワゴンはジェットエンジン、丸ノコ搭載。\n移動しながら周りの障害物を破壊する。");
		AddTips(list, ++recordId, "stage4-10", "Sprites/Enemies/Enemy0017", 0.45f,
			"ボス：ハートの女王（ロボ搭乗）",
			"ハートの女王が搭乗する大型ロボ。\n強大な力を秘めているとかいないとか。\nかなり大きいため小回りが利かないどころか、\nほとんど動けない。");
		AddTips(list, ++recordId, "stage5-30", "Sprites/Enemies/Enemy0018", 0.5f,
			"ボス：偽ジャック",
			"ジャックが身代わりに用意した機械人形。\n普段はジャックと瓜二つだが、\n戦闘形態になると急にメカっぽくなる。\n戦闘能力はそれほどでもないが、\n足のローラーのおかげか逃げ足だけはピカイチ。");
		AddTips(list, ++recordId, "stage6-30", "Sprites/Enemies/Enemy0019", 0.45f,
			"ボス：グリフォン",
			"トランプ星雲に生息する不思議生物。\n鷲の翼と上半身、獅子の下半身を持つ動物。\n高給＆三食昼寝付きという好待遇で、\nジャックに雇われている。");
		AddTips(list, ++recordId, "stage7-5", "Sprites/Enemies/Enemy0020", 0.5f, 
			"ボス：クラブのジャック",
			"ジャック四天王の一人。\nクラブ星出身のジャックで家庭菜園が趣味。\n搭乗するマシンは農業カスタムである。\n戦闘時には背中の保冷箱から氷をばらまく。");
		AddTips(list, ++recordId, "stage7-10", "Sprites/Enemies/Enemy0021", 0.5f,
			"ボス：ダイヤのジャック",
			"ジャック四兄弟の三男。\nダイヤ星出身のジャックでビーズ細工が得意。\n搭乗マシンはサーキュレーターを備えており、\n坑道の換気、砂埃の排除等、\n鉱業に役立つよう改造されている");
		AddTips(list, ++recordId, "stage7-15", "Sprites/Enemies/Enemy0022", 0.5f,
			"ボス：スペードのジャック", 
			"ジャック四重奏の２番パート担当。\nスペード星出身のジャックで、\nチェスなどのボードゲームを嗜む。\n軍事惑星出身のためか、戦闘能力は高い。\n搭乗マシンは戦闘特化型である。");
		// This is the last tip entry. Every AddTips and AddModelTips call above takes exactly one
		// id, so the manga ids continue straight on from this one.
		AddTips(list, ++recordId, "stage7-20", "Sprites/Enemies/Enemy0023", 0.5f,
			"ボス：ハートのジャック　ロボ", 
			"宇宙征服を企み暗躍する黒幕。\n地球軍を巧みに騙し、潜伏していた。\nこれまた秘密裏に開発していた\n決戦兵器『ジャッカル』に乗り込み、\n最後の戦いを仕掛けてきた");

        //-------------------------------------------------- 漫画
        AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0001");
		// Manga entries use a separate helper that takes no scale, title or explanation. Their ids
		// continue from the tips, so tips and manga share a single id sequence.
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0002");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0003");
		AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0004");
		AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0005");
		AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0006");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0007");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0008");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0009");
		AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0010");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0011");
		AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0012");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0013");
		// Stage ids in the manga block are not in ascending order. Each page's recordId comes only
		// from its position in this list.
		AddManga(list, ++recordId, "stage2-6", "sprites/Manga/Manga0014");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0015");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0016");
		AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0017");
		AddManga(list, ++recordId, "stage7-1", "sprites/Manga/Manga0018");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0019");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0020");
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0021");
		AddManga(list, ++recordId, "stage6-1", "sprites/Manga/Manga0022");
		AddManga(list, ++recordId, "stage4-11", "sprites/Manga/Manga0023");
		// This is the final entry. Each helper call appends exactly one record and ids start at 1,
		// so its recordId equals the returned list's Count.
		AddManga(list, ++recordId, "stage1-2", "sprites/Manga/Manga0024");

        //-------------------------------------------------- ここまで
        return list;
	}

	/// <summary>
	/// Builds one image-based tip with type TIPS, setting the image, title and explanation fields.
	/// The model fields keep whatever a new MNowLoading holds, so a record made here has no model
	/// path.
	/// </summary>
	private static void AddTips(List<MNowLoading> list, int recordId, string minStageId, string imgPath, float imageScale, string title, string explanation) {
		// A new object is created on every call, so no two entries share a record instance.
		var tips = new MNowLoading();
		tips.recordId = recordId;
		tips.type = NowLoadingType.TIPS;
		// StageInfoFunc.GetStageIndex converts the stage id text, with 0 as its second argument.
		// Only the resulting index is kept, and the original string is not stored on the record.
		tips.minStageIndex = StageInfoFunc.GetStageIndex(minStageId, 0);
		// The path and scale are copied exactly as passed, with no check on either value.
		tips.imagePath = imgPath;
		tips.imageScale = imageScale;
		tips.title = title;
		tips.explanation = explanation;
		// The record is appended at the end, which keeps each recordId equal to list position plus
		// one.
		list.Add(tips);
	}
    /// <summary>
    /// This is the model counterpart of AddTips. It uses the same TIPS type and the same stage
    /// conversion, but fills modelPath, modelScale and modelAngle and leaves imagePath and
    /// imageScale unset. Because both kinds share NowLoadingType.TIPS, only which path field is
    /// filled distinguishes a model tip from an image tip.
    /// </summary>
    private static void AddModelTips(List<MNowLoading> list, int recordId, string minStageId, string modelPath, float modelScale, float angle, string title, string explanation) {
        var tips = new MNowLoading();
        tips.recordId = recordId;
        tips.type = NowLoadingType.TIPS;
        tips.minStageIndex = StageInfoFunc.GetStageIndex(minStageId, 0);
        tips.modelPath = modelPath;
        tips.modelScale = modelScale;
        // The parameter named angle is stored as modelAngle without conversion. The values passed
        // in this file are 0, 30, 45 and 60.
        tips.modelAngle = angle;
        tips.title = title;
        tips.explanation = explanation;
        list.Add(tips);
    }
	/// <summary>
	/// Builds one manga page record with type MANGA, an image path and a fixed scale. Title and
	/// explanation are never assigned, so manga records keep those fields at their defaults.
	/// </summary>
	private static void AddManga(List<MNowLoading> list, int recordId, string minStageId, string imgPath) {
		var tips = new MNowLoading();
		tips.recordId = recordId;
		tips.type = NowLoadingType.MANGA;
		// Manga records get the same stage id conversion as tips, so all three record kinds store
		// minStageIndex in the same way.
		tips.minStageIndex = StageInfoFunc.GetStageIndex(minStageId, 0);
		tips.imagePath = imgPath;
		// The scale is hard-coded, so every manga record gets 1.0f no matter which call created
		// it.
		tips.imageScale = 1.0f;
		list.Add(tips);
	}
}
