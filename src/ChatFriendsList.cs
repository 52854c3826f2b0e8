using System.Collections.Generic;
using TMPro;

using UnityEngine;

public class ChatFriendsList : MonoBehaviour
{
    [SerializeField] FriendListChatItem prefab;
    [SerializeField] RectTransform listContainer;

    private List<FriendListChatItem> friendList = new List<FriendListChatItem>();
    private bool isInitiated;
    private System.Action<string> onFriendSelected;
    private FriendListChatItem lastSelectedItem;

    public FriendListChatItem SelectedItem
    {
        get {
            return lastSelectedItem;
        }
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public FriendListChatItem GetFriendList(int id)
    {
        for(int i = 0; i < friendList.Count; i++)
        {
            if(id == friendList[i].GetId())
            {
                return friendList[i];
            }
        }

        return null;
    }

    public void Show(int id = 0)
    {
        friendList.ForEach(item => { item.Deactivate(); });

        SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(true);
        SingletonMonoBehaviour<GameManager>.Instance.SyncSocial( (SocialResult sr) => 
        {
            N_Social[] friends = DataViewManager.Instance.GetFriendList();
            int friendCount = friendList.Count;
            for(int i = 0; i < friends.Length; i++)
            {
                N_Social f = friends[i];
                if(i >= friendCount)
                {
                    FriendListChatItem itemList = Instantiate(prefab, listContainer);
                    itemList.Set(f, OnSelectedFriendItem);
                    friendList.Add(itemList);
                }
                else
                {
                    friendList[i].Set(f);
                }

                if (i == friends.Length-1) 
                {
                    //select friend by id
                    if (id != 0)
                    {
                        GetFriendList(id).ClickBtn();
                    }

                }

            }

            SingletonMonoBehaviour<UIManager>.Instance.ActivateLoadingProcess(false);

        });

        this.gameObject.SetActive(true);

        if(lastSelectedItem != null)
        {
            lastSelectedItem.Activate();
        }
    }

    public void RefreshStatusOnline(N_Social nSocial)
    {
        if (nSocial != null)
        {
            for (int i = 0; friendList != null && i < friendList.Count; i++)
            {
                if (friendList[i].PlayerName == nSocial.Nickname)
                {
                    friendList[i].SetStatus(nSocial.IsOnline);
                }
            }
        }
    }

    public void ReceivePrivateChat(string senderName)
    {
        
        friendList.ForEach(item => {
            if(!item.isActive && item.PlayerName == senderName)
            {
                item.AddUnreadMsg();
            }

        });
    }

    public void SetSelectFriendCallback(System.Action<string> onFriendSelected)
    {
        this.onFriendSelected = onFriendSelected;
    }

    public void OnSelectedFriendItem(FriendListChatItem selected)
    {
        if(lastSelectedItem != null && selected != lastSelectedItem)
        {
            lastSelectedItem.Deactivate();
        }

        if (onFriendSelected != null)
        {
            selected.ClearUnreadMsg();
            onFriendSelected(selected.PlayerName);
        }

        lastSelectedItem = selected;
    }
}
