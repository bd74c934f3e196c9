/*
 * Applies a talk-script battle command by enabling or disabling an action on the Field found by
 * its tag. Every path returns null.
 */
using System;
using UnityEngine;

public class TalkBattleSetting {
  /**
   * バトルの設定
   */
  public static Func<bool> DoSetting(string command) {
    var fieldObject = GameObject.FindGameObjectWithTag(TagName.Field.ToString());
    // Without a Field-tagged object, the command is ignored without any error.
    if (fieldObject == null) {
      return null;
    }

    var field = fieldObject.GetComponent<Field>();

    if (command == "回転禁止") {
      field.SetEnableAction(Field.FieldAction.ROTATE, false);
      return null;
    }

    if (command == "回転許可") {
      field.SetEnableAction(Field.FieldAction.ROTATE, true);
      return null;
    }

    if (command == "発射禁止") {
      field.SetEnableAction(Field.FieldAction.SHOT, false);
      return null;
    }

    if (command == "発射許可") {
      field.SetEnableAction(Field.FieldAction.SHOT, true);
      return null;
    }

    if (command == "中断禁止") {
      field.SetEnableAction(Field.FieldAction.RETIRE, false);
      return null;
    }

    if (command == "バトル開始") {
      field.SetEnableAction(Field.FieldAction.BATTLE_START, true);
      return null;
    }

    // Unrecognised commands are reported through an error dialog.
    DialogFunc.AddErrorDialog("Command Not Found.\n" + command);
    return null;
  }
}
