// The chat part of the world scene: the chat window (ChatGui on the "ChatScripts" object with its
// panel, input, channel toggles, settings tabs and scroll panel), the player list with its row
// prefab, the moderation panel (RPCController) and the player prefab's talking head and RPC handler.
using System;
using Second.Poo;
using StandIn;
using TMPro;
using TorriRio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The channels the chat window subscribes to on connect (the first one is shown).</summary>
        static readonly string[] ChatChannels = { "Global", "Party" };

        /// <summary>
        /// BuildChat needs an object named "Canvas" and a GameManager in the scene already;
        /// otherwise the lookups below give null and the member accesses throw.
        /// </summary>
        static void BuildChat()
        {
            GameObject chat = Make("Chat", GameObject.Find("Canvas").transform, typeof(RectTransform));
            chat.tag = "ChatScripts";
            ChatGui gui = chat.AddComponent<ChatGui>();
            ChatSettings settings = chat.AddComponent<ChatSettings>();

            Transform panel = Make("ChatPanel", chat.transform, typeof(RectTransform), typeof(CanvasGroup)).transform;
            Transform tabs = Make("Tabs", panel, typeof(RectTransform)).transform;
            // The two tab buttons switch ChatSettings between its chat and settings views.
            ChatButton("ChatTab", tabs, settings.SetChatTab);
            ChatButton("SettingsTab", tabs, settings.SetSettingsTab);
            Transform chatTab = Make("ChatTab", panel, typeof(RectTransform)).transform;
            InputField input = Make<InputField>("Input", chatTab);
            // The listener ignores the edited text and calls OnEnterSend, which reads the input
            // field by itself.
            input.onEndEdit.AddListener(s => gui.OnEnterSend());
            ChatButton("Send", chatTab, gui.OnClickSend);
            // The toggle starts on, has no listener and carries a ChannelSelector. It serves as
            // the template that ChatGui gets as ChannelToggleToInstantiate.
            Toggle channelToggle = ChatToggle("ChannelToggle", Make("Channels", chatTab, typeof(RectTransform)).transform, true, null);
            channelToggle.gameObject.AddComponent<ChannelSelector>();
            ChatText("Label", channelToggle.transform, "");
            // AlwaysShow starts off and has no listener; ChatGui is handed the object itself.
            GameObject alwaysShow = ChatToggle("AlwaysShow", panel, false, null).gameObject;

            GameObject scroll = Make("ScrollPanel", chat.transform, typeof(RectTransform), typeof(CanvasGroup), typeof(ScrollRect));
            Text channelText = ChatText("ChatText", scroll.transform, "");
            // The scroll view's content is the channel text's rect, so scrolling moves the chat
            // text.
            scroll.GetComponent<ScrollRect>().content = channelText.rectTransform;
            Text count = ChatText("PlayerCount", chat.transform, "");

            PlayerListWidget list = Make<PlayerListWidget>("PlayerList", chat.transform);
            // The player list gets its row parent and row prefab by field name through Set.
            Set(list, "content", Make("Content", list.transform, typeof(RectTransform)).transform);
            Set(list, "rowPrefab", ChatRowPrefab());

            settings.chatTab = chatTab.gameObject;
            settings.chatText = channelText.gameObject;
            gui.AlwaysShow = alwaysShow;
            gui.ScrollPanel = scroll;
            gui.PlayerCount = count;
            // The world base's settings panel hands the push-to-talk setting to this chat.
            GameManager manager = UnityEngine.Object.FindObjectOfType<GameManager>();
            gui.gameManager = manager.gameObject;
            manager.loadSettings.chatGui = gui;
            // Clone hands ChatGui its own array, so changes it makes do not alter ChatChannels.
            Set(gui, "ChannelsToJoinOnConnect", ChatChannels.Clone());
            Set(gui, "HistoryLengthToFetch", 10);
            Set(gui, "ChatPanel", (RectTransform)panel);
            Set(gui, "InputFieldChat", input);
            Set(gui, "CurrentChannelText", channelText);
            Set(gui, "ChannelToggleToInstantiate", channelToggle);
            Set(gui, "playerList", list);
            // Keeps the remote players' channel equal to the first channel joined, "Global" here.
            Remote.Channel = ChatChannels[0];

            ChatModeration();
        }

        /// <summary>The moderation panel: RPCController's four inputs, each with its send button.</summary>
        static void ChatModeration()
        {
            // The world's Escape menu holds the (inactive) Mod panel and the mod button.
            GameObject mod = UnityEngine.Object.FindObjectOfType<MenuHandler>().Mod;
            // The panel is the Mod object held by MenuHandler. The Escape menu must already exist,
            // or the lookup gives null.
            RPCController rpc = mod.AddComponent<RPCController>();
            // Each input's Send button calls the matching RPC_Send method. The field stores the
            // returned Text, which is the input's text object and not the InputField.
            rpc.inputAnnouncement = ChatModInput(mod.transform, "Announcement", rpc.RPC_Send_Announcement);
            rpc.inputDisconnect = ChatModInput(mod.transform, "Disconnect", rpc.RPC_Send_Disconnect);
            rpc.inputDisconnectAll = ChatModInput(mod.transform, "DisconnectAll", rpc.RPC_Send_DisconnectAll);
            rpc.inputUpdateAccountData = ChatModInput(mod.transform, "UpdateAccount", rpc.RPC_Send_UpdateAccountData);
        }

        /// <summary>An input field NAME/Input whose text object RPCController reads, and a NAME/Send button.</summary>
        static Text ChatModInput(Transform mod, string name, UnityAction send)
        {
            // Example: for "Announcement" this builds Announcement/Input/Text and
            // Announcement/Send under the Mod object.
            Transform box = Make(name, mod, typeof(RectTransform)).transform;
            InputField field = Make<InputField>("Input", box);
            // The input's text component is replaced by a new child Text, and that same object is
            // returned.
            field.textComponent = ChatText("Text", field.transform, "");
            ChatButton("Send", box, send);
            return field.textComponent;
        }

        /// <summary>The player list's row: name label, text mute, hide and voice mute toggles, speaking icon.</summary>
        static PlayerEntry ChatRowPrefab()
        {
            // The row is a prefab object, which the player list receives as rowPrefab.
            GameObject row = EngineHost.NewPrefab("PlayerEntry");
            PlayerEntry entry = row.AddComponent<PlayerEntry>();
            Set(entry, "label", Make<TextMeshProUGUI>("Label", row.transform));
            Toggle mute = ChatToggle("Mute", row.transform, false, entry.OnToggleMute);
            Toggle hide = ChatToggle("Hide", row.transform, false, entry.OnToggleHide);
            Set(entry, "toggleMute", mute);
            Set(entry, "toggleHide", hide);
            // Each Unchecked image is a child of its own toggle, so both rows use the name
            // "Unchecked" and need the toggle's name in a path.
            Set(entry, "muteUncheckedImage", Make<Image>("Unchecked", mute.transform));
            Set(entry, "hideUncheckedImage", Make<Image>("Unchecked", hide.transform));
            entry.toggleMuteSound = ChatToggle("MuteSound", row.transform, false, entry.OnToggleMuteSound);
            // The MuteSound toggle's Background image shows the NotSpeaking sprite at first. That
            // sprite is also stored as notSpeakingImage, while the Speaking sprite is only stored
            // and not shown yet.
            Image icon = Make<Image>("Background", entry.toggleMuteSound.transform);
            entry.soundTglBackground = icon.gameObject;
            Set(entry, "speakingImage", ChatSprite("Speaking"));
            icon.sprite = ChatSprite("NotSpeaking");
            Set(entry, "notSpeakingImage", icon.sprite);
            return entry;
        }

        /// <summary>This part's pieces of the player prefab (called by the world base).</summary>
        static void ChatPlayerParts(GameObject player)
        {
            // Components and children are only added when missing, so a prefab that already has
            // them keeps its own.
            if (player.GetComponent<RPCHandler>() == null)
            {
                player.AddComponent<RPCHandler>();
            }
            TalkingHeads heads = player.GetComponent<TalkingHeads>() ?? player.AddComponent<TalkingHeads>();
            // The head is looked for under "Human", then "Model", then the player root itself. A
            // head or eye that is missing is created in place.
            Transform model = ChatFind(player.transform, "Human") ?? ChatFind(player.transform, "Model") ?? player.transform;
            Transform head = ChatFind(model, "Head") ?? Make("Head", model).transform;
            heads.head = head.gameObject;
            heads.eyeLeft = (ChatFind(head, "EyeLeft") ?? Make("EyeLeft", head).transform).gameObject;
            heads.eyeRight = (ChatFind(head, "EyeRight") ?? Make("EyeRight", head).transform).gameObject;
            // The label is the first TMP_Text below the player, inactive ones included. Without
            // one, a new TextMeshPro "Label" is made on the root.
            TMP_Text label = player.GetComponentInChildren<TMP_Text>(true);
            heads.playerLabel = label != null ? label.gameObject : Make<TextMeshPro>("Label", player.transform).gameObject;
        }

        /// <summary>The first object named name under root (depth first), or null.</summary>
        static Transform ChatFind(Transform root, string name)
        {
            // The search is depth first: a child's whole subtree is searched before its next
            // sibling. Example: with children A (holding Head) and Head, it returns A/Head. root
            // itself is never matched.
            foreach (Transform child in root)
            {
                Transform found = child.name == name ? child : ChatFind(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static Button ChatButton(string name, Transform parent, UnityAction click)
        {
            Button button = Make<Button>(name, parent);
            button.onClick.AddListener(click);
            return button;
        }

        static Toggle ChatToggle(string name, Transform parent, bool on, UnityAction<bool> changed)
        {
            Toggle toggle = Make<Toggle>(name, parent);
            // isOn is set before the listener is added, so the starting value does not fire the
            // callback. A null callback leaves the toggle with no listener.
            toggle.isOn = on;
            if (changed != null)
            {
                toggle.onValueChanged.AddListener(changed);
            }
            return toggle;
        }

        static Text ChatText(string name, Transform parent, string text)
        {
            Text shown = Make<Text>(name, parent);
            shown.text = text;
            return shown;
        }

        static Sprite ChatSprite(string name)
        {
            // Every sprite is a 1x1 blank texture, so only its name tells them apart.
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }
    }
}
