/*
 * Turns game actions into SmartFoxServer requests and sends them through the shared X_Client
 * singleton. Each public method packs its arguments into an SFSObject under short keys and wraps
 * it in an ExtensionRequest whose command name comes from server.Util.AsString on an N_Constants
 * request code. Login is the exception and wraps its object in a LoginRequest. Every method then
 * calls BuildExtension, which updates the client's packet sequence and send timer, optionally logs
 * the payload, and hands the request to AddQueue. AddQueue sends it at once or silently drops it.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using UnityEngine;
using System.Linq;

public class X_CommandManager : MonoBehaviour {

    public Queue<IRequest> commandQueue = new Queue<IRequest>();

    /// <summary>
    /// Counts Login calls made by this component and is sent as "rl", so the first login carries 0
    /// and each retry carries one more.
    /// </summary>
    private int repeatLogin = 0;

    public long lastRequestTIme = 0;

    private int toBeProcessed = 0;
    private int hasProcessed = 0;

    public void SyncTime()
    {
        SFSObject obj =new SFSObject();
        // The code is resolved first so that a null result skips sending; the other methods pass
        // AsString's result straight to ExtensionRequest without this check.
        var requestTime = server.Util.AsString(N_Constants.REQUEST.CODE.SYNC_TIME);
        if (requestTime != null)
        {
            BuildExtension(new ExtensionRequest(requestTime, obj), obj);
        }
    }

    /// <summary>
    /// Shares the POST_LOGIN code with PostLogin. Here "pl" is 1 and the chosen name goes in "n",
    /// while PostLogin sends "pl" 0 and no name.
    /// </summary>
    public void Register(string name)
    {
        SFSObject obj = new SFSObject();
        obj.PutUtfString("n", name);
        obj.PutInt("pl", 1);
        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.POST_LOGIN), obj), obj);
    }

    public void PostLogin()
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("pl", 0);
        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.POST_LOGIN), obj), obj);
    }

    /// <summary>
    /// Every request passes through here, so the sequence bump and timer reset happen once per
    /// call. They happen even when AddQueue later drops the request.
    /// </summary>
    public void BuildExtension(IRequest item, SFSObject obj)
    {
        // Wraps before the increment so it cannot overflow. At int.MaxValue the value is set to 1
        // and then incremented, so the next value used is 2.
        if (X_Client.Instance.packetSeq == int.MaxValue)
        {
            X_Client.Instance.packetSeq = 1;
        }

        X_Client.Instance.packetSeq++;

        // Resets the client's countdown in milliseconds. For example, a LIMIT_SENDING_TIME of 30
        // gives 30000.
        X_Client.Instance.remainingTime = X_Client.Instance.LIMIT_SENDING_TIME * 1000;

        if(server.SLogger.isDebug) server.SLogger.N_Out(obj.ToJson());

        AddQueue(item);

    }

    /// <summary>
    /// Despite the name, nothing is enqueued here. The request is sent immediately, or discarded
    /// with no error or retry when the client is quitting or disconnected.
    /// </summary>
    public void AddQueue(IRequest item)
    {
        if (X_Client.Instance.mustQuit) return;

        if (!X_Client.Instance.IsConnected)
        {
            return;
        }
        X_Client.Instance.Send(item);

    }

    /// <summary>
    /// Start Login
    /// </summary>
    public void Login(server.N_Login data)
    {
        // Trims the client's FOOTER before the whole N_Login is serialized into "j", so the
        // trimmed value is the one sent.
        data.FOOTER = X_Client.Instance.FOOTER.Trim();
        SFSObject obj = new SFSObject();

        obj.PutUtfString("j", JsonUtility.ToJson(data));
        obj.PutInt("v", X_Client.Instance.GetVersion());
        obj.PutInt("rl", repeatLogin);

        // The unique id is used as the login user name, with an empty password and an empty zone
        // name. The extra fields travel in the parameters object.
        BuildExtension(new LoginRequest(data.uniqueId, string.Empty, string.Empty, obj), obj);

        // Incremented after the request is built, even if AddQueue dropped it, so a failed send
        // still counts toward "rl".
        repeatLogin++;

    }

    /// <summary>
    /// Each optional argument is left out of the payload while it holds its default. -1 marks an
    /// unused int and an empty string marks an unused item id, so none of these can carry -1 or ""
    /// on purpose.
    /// </summary>
    public void DoUserActivity(Enums.USER_ACTIVITY_COMMAND cmd,
                               int chosenGyro = -1,
                               int tutorialStep = -1,
                               int chosenAvatar = -1,
                               string itemId = "",
                               int quantity = -1)
    {
        SFSObject obj = new SFSObject();

        obj.PutInt("c", (int)cmd);

        if (chosenGyro != -1)
            obj.PutInt("cg", chosenGyro);
        if (tutorialStep != -1)
            obj.PutInt("ts", tutorialStep);
        if (chosenAvatar != -1)
            obj.PutInt("ca", chosenAvatar);
        if (itemId != string.Empty)
            obj.PutUtfString("ii", itemId);
        if (quantity != -1)
            obj.PutInt("q", quantity);


        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.USER_ACTIVITY), obj), obj);
    }

    public void DoMail(Enums.MAIL_COMMAND cmd,
                       string from = "",
                       string to = "",
                       string subject = "",
                       string body = "",
                       N_Items attachments = null)
    {
        SFSObject obj = new SFSObject();

        obj.PutInt("c", (int)cmd);

        if (from != string.Empty)
            obj.PutUtfString("f", from);
        if (to != string.Empty)
            obj.PutUtfString("t", to);
        if (subject != string.Empty)
            obj.PutUtfString("su", subject);
        if (body != string.Empty)
            obj.PutUtfString("bo", body);
        // Attachments are sent as their ToString text, not through JsonUtility as N_Login is
        // elsewhere.
        if (attachments != null)
            obj.PutUtfString("j", attachments.ToString());


        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.MAIL), obj), obj);
    }

    public void DoActivity(Enums.ACTIVITY_COMMAND cmd, bool isEnergy = false, string id = "", server.N_Login data = null)
    {
        SFSObject obj = new SFSObject();

        obj.PutInt("c", (int)cmd);

        // The flag is sent only when true, as "e" = 1. When false, the key is left out rather than
        // sent as 0.
        if (isEnergy)
            obj.PutInt("e", 1);

        if (id != string.Empty)
            obj.PutUtfString("id", id);

        if (data != null)
            obj.PutUtfString("j", JsonUtility.ToJson(data));

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.ACTIVITY), obj), obj);
    }

    /// <summary>
    /// SyncEquipped, ChangeGyroEquipped, ChangeItemEquipped, ChangeAugChips and OpenAugChipSlot
    /// share the EQUIPPED code and differ only in "c" (1 to 5) and their payload.
    /// </summary>
    public void SyncEquipped()
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("c", 1);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.EQUIPPED), obj), obj);
    }

    public void SyncMovement(N_Movement movement)
    {
        SFSObject obj = new SFSObject();

        // A null movement returns before anything is sent. The SFSObject built above is simply
        // discarded.
        if (movement == null) return;

        obj.PutUtfString("j", movement.ToString());

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.TEST_MOVEMENT), obj), obj);
    }

    public void ChangeGyroEquipped(string gyroId)
    {
        SFSObject obj = new SFSObject();
        obj.PutUtfString("g", gyroId);
        obj.PutInt("c", 2);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.EQUIPPED), obj), obj);
    }

    /// <summary>
    /// Joins ids with ';' and trims the trailing separator. For example, ["a","b"] builds "a;b;"
    /// and sends "a;b".
    /// </summary>
    public void ChangeItemEquipped(string[] itemIds)
    {
        SFSObject obj = new SFSObject();
        string combItemIds = string.Empty;

        if (itemIds != null)
        {
            foreach (string id in itemIds)
            {
                combItemIds += id + ";";
            }

            // Checked after the loop, so an empty array sends nothing. A null array skips this
            // block and sends an empty "i" string instead.
            if (itemIds.Length < 1) return;

            combItemIds = combItemIds.Substring(0, combItemIds.Length - 1);
        }

        obj.PutUtfString("i", combItemIds);
        obj.PutInt("c", 3);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.EQUIPPED), obj), obj);
    }

    /// <summary>
    /// Follows the same joining rule as ChangeItemEquipped under key "ac". An empty array sends
    /// nothing, while null sends "".
    /// </summary>
    public void ChangeAugChips(string[] augChips)
    {
        SFSObject obj = new SFSObject();
        string combItemIds = string.Empty;

        if (augChips != null)
        {
            foreach (string id in augChips)
            {
                combItemIds += id + ";";
            }

            if (augChips.Length < 1) return;

            combItemIds = combItemIds.Substring(0, combItemIds.Length - 1);
        }
        else
        {
            combItemIds = string.Empty;
        }
        

        obj.PutUtfString("ac", combItemIds);
        obj.PutInt("c", 4);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.EQUIPPED), obj), obj);
    }

    public void DoIAP(Enums.IAP_COMMAND cmd, N_IAP iap = null)
    {
        SFSObject obj = new SFSObject();

        if(iap != null)
            obj.PutUtfString("j", JsonUtility.ToJson(iap));

        // VERIFY reads iap.orderId, so it needs a non-null iap. The device fields come from
        // X_Client, and the OS and store values are fixed strings.
        if (cmd == Enums.IAP_COMMAND.VERIFY)
        {
            obj.PutUtfString("trid", iap.orderId);
            obj.PutUtfString("did", X_Client.Instance.DEVICE_ID);
            obj.PutUtfString("dn", X_Client.Instance.DEVICE_NAME);
            obj.PutUtfString("dos", X_Client.Instance.DEVICE_OS);
            obj.PutUtfString("os", "and");
            obj.PutUtfString("st", "google");
        }

        // "c" is written after the other fields. Key order does not matter in an SFSObject.
        obj.PutInt("c", (int)cmd);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.IAP), obj), obj);
    }

    public void OpenAugChipSlot()
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("c", 5);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.EQUIPPED), obj), obj);
    }

    public void Chat(N_Chat data, Enums.CHAT_COMMAND command)
    {

        SFSObject obj = new SFSObject();
        obj.PutUtfString("j", JsonUtility.ToJson(data));
        obj.PutInt("c", (int)command);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.CHAT), obj), obj);
    }

    public void Daily(Enums.DAILY_COMMAND command)
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("c", (int)command);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.DAILY), obj), obj);
    }

    public void RefreshShop()
    {
        SFSObject obj = new SFSObject();

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.REFRESH_SHOP), obj), obj);
    }

    public void RefreshNews()
    {
        SFSObject obj = new SFSObject();

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.REFRESH_NEWS), obj), obj);
    }

    public void DoExchange(string txid, int quantity)
    {
        SFSObject obj = new SFSObject();
        obj.PutUtfString("tx", txid);
        obj.PutInt("q", quantity);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.DO_EXCHANGE), obj), obj);
    }

    public void DoSocial(Enums.SOCIAL_COMMAND cmd, int userId = -1, int targetId = -1, string targetName = "")
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("c", (int)cmd);

        if (userId > 0)
            obj.PutInt("uid", userId);
        if (targetId > 0)
            obj.PutInt("tid", targetId);
        if (targetName != string.Empty)
            obj.PutUtfString("tn", targetName);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.SOCIAL), obj), obj);
    }

    /// <summary>
    /// Sent under the ACTIVITY code with a fixed "c" value. An empty message sends nothing.
    /// </summary>
    public void SendFeedback(string f)
    {
        if (f != string.Empty)
        {
            SFSObject obj = new SFSObject();
            obj.PutInt("c", 911);
            obj.PutUtfString("f", f);

            BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.ACTIVITY), obj), obj);
        }
    }

    /// <summary>
    /// Cancel a single skill
    /// </summary>
    public void CancelSkill(int index = 999, string skillId = "")
    {
        // 999 and "" are the parameter defaults and act as "not given". If either one is left at
        // its default, no request is sent.
        if (skillId == string.Empty || index == 999)
            return;

        SFSObject obj = new SFSObject();
        obj.PutInt("c", 998);

        obj.PutUtfString("skid", skillId);
        obj.PutInt("i", index);

        // Uses the BATTLE_STAGE code with its own fixed "c" value, separate from the values
        // DoBattleStage takes from BATTLE_COMMAND.
        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.BATTLE_STAGE), obj), obj);
    }

    public void DoBattleStage(Enums.BATTLE_COMMAND cmd,
                              string stageID = "",
                              int index = 0,
                              string skillId = "",
                              Enums.SKILL_COMMAND skillCmd = Enums.SKILL_COMMAND.NONE,
                              Enums.STAT_MODIFIER stat = Enums.STAT_MODIFIER.NONE,
                              string itemId = "")
    {
        SFSObject obj = new SFSObject();
        obj.PutInt("c", (int)cmd);
    

        if (stageID != string.Empty)
            obj.PutUtfString("sid", stageID);
        // An index of 0 is treated as absent, so index 0 can never be sent explicitly.
        if (index != 0)
            obj.PutInt("i", index);
        // "scmd" is only meaningful with a skill, so it is sent only when skillId is non-empty,
        // even if skillCmd is set on its own.
        if (skillId != string.Empty)
        {
            obj.PutUtfString("skid", skillId);
            obj.PutInt("scmd", (int)skillCmd);
        }
        // The stat modifier is left out whenever its integer value is 0.
        if ((int)stat != 0)
            obj.PutInt("st", (int)stat);

        if (itemId != string.Empty)
            obj.PutUtfString("ii", itemId);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.BATTLE_STAGE), obj), obj);
    }

    /// <summary>
    /// Mirrors DoBattleStage without a stage id, but sends under the BATTLE_SHADOW code.
    /// </summary>
    public void DoShadowBattle(object command, int index = 0,
                              string skillId = "",
                              Enums.SKILL_COMMAND skillCmd = Enums.SKILL_COMMAND.NONE,
                              Enums.STAT_MODIFIER stat = Enums.STAT_MODIFIER.NONE,
                              string itemId = "")
    {
        SFSObject obj = new SFSObject();

        // The command is unboxed from object. Null throws NullReferenceException, and anything
        // other than a boxed int or an int-backed enum throws InvalidCastException.
        obj.PutInt("c", (int)command);

        if (index != 0)
            obj.PutInt("i", index);
        if (skillId != string.Empty)
        {
            obj.PutUtfString("skid", skillId);
            obj.PutInt("scmd", (int)skillCmd);
        }
        if ((int)stat != 0)
            obj.PutInt("st", (int)stat);

        if (itemId != string.Empty)
            obj.PutUtfString("ii", itemId);

        BuildExtension(new ExtensionRequest(server.Util.AsString(N_Constants.REQUEST.CODE.BATTLE_SHADOW), obj), obj);
    }


    void FixedUpdate()
    {
    }
}
