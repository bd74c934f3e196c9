/*
 * Fills one ranking row from a ranking entry: name, score, a rank badge or number, and a user icon
 * taken from master data. The row hides itself when the entry, its icon or its name is missing,
 * and this is how the ranking window blanks unused slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// ランキング表示
/// </summary>
public class RankingFrame : MonoBehaviour {
    /// <summary>
    /// Holds the last entry passed to SetRanking, including null.
    /// </summary>
    public ApiGetRanking.RankingData rankingData {
        get {
            return _rankingData;
        }
    }

	public void SetRanking( ApiGetRanking.RankingData ranking ){
        _rankingData = ranking;

        // The entry is stored before this check, so rankingData reflects even an entry that hid
        // the row.
        if( ranking == null || ranking.icon == null || ranking.name == null ) {
            gameObject.SetActive(false);
            return;
        }

        _nameText.text   = ranking.name;
        _scoreText.text  = "SCORE : " + ranking.score;

        // Ranks 1 to 3 use a sprite named by the number, so rank 2 loads rank2. Zero or a negative
        // rank shows dashes, and 4 or higher shows the number as text.
        if( ranking.rank <= 0 ) {
            _rankImage.gameObject.SetActive(false);
            _rankText.text = "----";
        } else if( ranking.rank <= 3 ) {
            _rankImage.sprite = SpriteLoadFunc.GetPooledSprite("Sprites/UIParts/Ranking/rank" + ranking.rank);
            _rankText.gameObject.SetActive(false);
        } else {
            _rankImage.gameObject.SetActive(false);
            _rankText.text = ranking.rank.ToString();
        }

        MUserIcon masterIcon = MasterData.GetMUserIcon(ranking.icon);

        // An icon id missing from master data falls back to a fixed pick: the sum of its character
        // codes modulo the list size. For example, "ab" gives 97+98=195, which with 10 icons is
        // index 5. The same id therefore always maps to the same icon.
        if (masterIcon == null) {
            List<MUserIcon> masterList = MasterData.GetMUserIconList();
            int hash = 0;
            foreach (var ch in ranking.icon.ToCharArray()) {
                hash += (int)ch;
            }
            masterIcon = masterList[hash % masterList.Count];
        }

        // Pivot, scale and position from master data are applied after SetNativeSize, which places
        // the icon at the frame origin at its configured size.
        _iconImage.sprite = SpriteLoadFunc.GetPooledSprite(masterIcon.resourcePath);
        _iconImage.SetNativeSize();
        _iconImage.rectTransform.pivot = masterIcon.pivot;
        _iconImage.rectTransform.localScale = Vector3.one * masterIcon.scale;
        _iconImage.rectTransform.anchoredPosition3D = Vector3.zero;
    }

    [SerializeField]
    private Image _iconImage;
    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private Text _scoreText;
    [SerializeField]
    private Image _rankImage;
    [SerializeField]
    private Text _rankText;

    private ApiGetRanking.RankingData _rankingData;
}
