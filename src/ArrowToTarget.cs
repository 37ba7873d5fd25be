using System.Collections;
using UnityEngine;

/// <summary>
/// Points a sprite arrow at the current quest target. The kind of target is fixed once, when a
/// quest is selected. After that it is refreshed every physics tick and on item and mob
/// notifications.
/// </summary>
public class ArrowToTarget : MonoBehaviour
{    
    private SpriteRenderer _image;          //изображение стрелки
    public Transform _target;               //цель
    private Transform _selfTrans;           //чтобы не дёргать каждый раз gameobject.transform
    private MyQuest quest;
    //хранит в себе зомби для квеста KillMobType
    public ArrayList mobs = new ArrayList();
    //хранит предметы для квеста с предметами
    public ArrayList items = new ArrayList();
    //выжившие для квеста
    public ArrayList rescueSurvivor = new ArrayList();

    /// <summary>
    /// Point is never recomputed in FixedUpdate, because the quest point is a single fixed
    /// transform.
    /// </summary>
    private enum TargetList
    {
        Point,
        ItemName,
        ItemType,
        MobName,
        MobType,
        RescueSurvivor
    }
    /// <summary>
    /// по нему будем определять какие методы вызывать
    /// мне не хочется в Update проверять файлы квеста и тогда вызывать метод
    /// вместо этого я при активации квеста определю назначение стрелки и вызову метод 
    /// и буду вызывать данные из этого метода
    /// </summary>    
    private TargetList _list;

    /// <summary>
    /// инициализация и добавление в notifications методов
    /// </summary>
    private void Start()
    {
        // These three registrations must match the three removals in OnDestroy. Otherwise
        // NotificationCenter keeps delegates that call into a destroyed object. A MyQuest_Select
        // posted before Start runs is not received.
        NotificationCenter.addCallback(Notifications.MyQuest_Select, SelectTarget);
        NotificationCenter.addCallback(Notifications.Item_Drop, ItemFind);
        NotificationCenter.addCallback(Notifications.Mobs_Die, MobKill);        
        _image = GetComponentInChildren<SpriteRenderer>();        
        _image.enabled = false;
        _selfTrans = transform;
    }

    private void OnDestroy()
    {
        NotificationCenter.removeCallback(Notifications.MyQuest_Select, SelectTarget);
        NotificationCenter.removeCallback(Notifications.Mobs_Die, MobKill);
        NotificationCenter.removeCallback(Notifications.Item_Drop, ItemFind);        
    }

    /// <summary>
    /// вращаем стрелку
    /// </summary>
    private void Update()
    {
        // The arrow looks at the target projected onto its own height, so it turns only around the
        // vertical axis.
        if (_target != null)
            _selfTrans.LookAt(new Vector3(_target.position.x, _selfTrans.position.y, _target.position.z));
    }

    private void FixedUpdate()
    {
        // Nearest-target refresh runs only once some target exists. Until then, only SelectTarget
        // or the notifications can set one.
        if (_target != null)
            switch (_list)
            {
                case TargetList.ItemType:
                    ItemType();
                    break;
                case TargetList.ItemName:
                    ItemName();
                    break;
                case TargetList.MobType:
                    KillMobType();
                    break;
                case TargetList.MobName:
                    KillMobName();
                    break;
                case TargetList.RescueSurvivor:
                    SurvivorFind();
                    break;
            }
        // Checked every tick, so NoArrow mode hides the arrow even after SelectTarget has shown
        // it.
        if (LevelController.Instance.gameMode == GameMode.NoArrow && _image.enabled)
        {
            _image.enabled = false;
        }

    }

    /// <summary>
    /// Вызывается из Quest когда квест выполняется
    /// </summary>
    /// <param name="obj"> здесь будет bool, при проигрыше он умирает и мы выключаем таргет </param>
    private void QuestEnd(object obj)
    {        
        // The argument must be a boxed bool, or the cast throws.
        bool isDie = (bool)obj;
        if (isDie)
            _image.enabled = false;
    }

    /// <summary>
    /// этот метод вызывается из уведомления, в уведомлении придёт класс MyQuest,
    /// в этом методе мы определим файл квеста в методы которых определим таргет
    /// </summary>
    /// <param name="obj"> уведомление с MyQuest будет вызываться на первый квест и при выполнении некоторого из них мы обновляем стрелку </param>
    private void SelectTarget(object obj)
    {
        if(LevelController.Instance.gameMode == GameMode.NoArrow)
        {
            _image.enabled = false;
        }
        else
        {
            _image.enabled = true;
        }
        // The argument must be a MyQuest. Anything else gives null, and reading questType then
        // throws.
        quest = obj as MyQuest;
        switch (quest.questType)
        {
            case GlobalManager.QuestType.GoToPoint:
                GoToPoint();
                _list = TargetList.Point;
                break;
            case GlobalManager.QuestType.ItemName:
                _list = TargetList.ItemName;
                ItemName();
                break;
            case GlobalManager.QuestType.ItemType:
                _list = TargetList.ItemType;
                ItemType();
                break;
            case GlobalManager.QuestType.KillMobName:
                _list = TargetList.MobName;
                KillMobName();
                break;
            case GlobalManager.QuestType.KillMobType:
                _list = TargetList.MobType;
                KillMobType();
                break;
            case GlobalManager.QuestType.RescueSurvivor:
                _list = TargetList.RescueSurvivor;
                // The list is filled before the nearest search. This method only adds, so repeated
                // selection can leave duplicates, which do not change which survivor is nearest.
                StartSurvivorFind();
                SurvivorFind();
                break;
        }
    }

    /// <summary>
    /// Заносим выживших в массив
    /// </summary>
    private void StartSurvivorFind()
    {
        // FindObjectsOfType returns only active objects, so survivors inactive at this moment are
        // never tracked.
        Survivor[] survivors = FindObjectsOfType<Survivor>();
        for (int i = 0; i < survivors.Length; i++)
        {
            rescueSurvivor.Add(survivors[i]);
        }
    }

    /// <summary>
    /// ищем ближайшего выжившего
    /// </summary>
    private void SurvivorFind()
    {
        float dist = Mathf.Infinity;
        foreach (Survivor survivor in rescueSurvivor)
        {
            float d = Vector3.Distance(_selfTrans.position, survivor.transform.position);
            // Survivors already readyToMove or disabled are skipped. If none qualify, _target
            // keeps its previous value.
            if(!survivor.readyToMove && survivor.isActiveAndEnabled)
                if(d < dist)
                {
                    dist = d;
                    _target = survivor.transform;
                }
        }
    }

    /// <summary>
    /// стрелка показывает на единственную точку в квесте
    /// </summary>
    private void GoToPoint()
    {
        _target = quest.questPoint.transform;
    }

    /// <summary>
    /// Данный метод активируется когда мы подобрали предмет и выбирает следующий ближайший предмет.
    /// </summary>
    /// <param name="obj">аргумент уведомления, не используется</param>
    private void ItemFind(object obj)
    {
        // Acts only while an item quest is still incomplete. Other quest types ignore the pickup.
        if (quest != null && !quest.isComplete && quest.questType == GlobalManager.QuestType.ItemName)
        {
            ItemName();
        }
        else if (quest != null && !quest.isComplete && quest.questType == GlobalManager.QuestType.ItemType)
        {
            ItemType();
        }
    }

    /// <summary>
    /// выбирает предмет с точно таким же именем префаба
    /// </summary>
    private void ItemName()
    {
        float distance = Mathf.Infinity;
        for (int i = 0; i < quest.itemName.Length; i++)
            if (quest.itemName[i].gameObject.activeSelf)
            {
                float d = Vector3.Distance(_selfTrans.position, quest.itemName[i].transform.position);
                if (distance > d)
                {
                    distance = d;
                    _target = quest.itemName[i].transform;
                }
                else
                    continue;
            }
    }

    /// <summary>
    /// стрелка указывает на ближайший предмет
    /// </summary>
    private void ItemType()
    {
        float distance = Mathf.Infinity;
        foreach (ItemDrop item in items)
        { 
            float d = Vector3.Distance(_selfTrans.position, item._selfTrans.position);
            // An item counts only if its quest type matches the quest and its category is Quest.
            if (item.item != null && item.isActiveAndEnabled && item.item.itemQuestType == quest.itemType && d < distance && item.item.category == Category.Quest)
            {                       
                distance = d;
                _target = item._selfTrans;
            }
        }
    }

    /// <summary>
    /// метод уведомления о смерти моба
    /// </summary>
    /// <param name="obj"></param>
    private void MobKill(object obj)
    {
        if (quest != null && !quest.isComplete)
        {
            if (quest.questType == GlobalManager.QuestType.KillMobType)
                KillMobType();
            if (quest.questType == GlobalManager.QuestType.KillMobName)
                KillMobName();
        }
    }

    /// <summary>
    /// смотрят на точно такое же имя
    /// </summary>
    private void KillMobName()
    {
        // The first pass seeds _target with the last living mob, giving the distance comparison
        // below a reference. If none are alive, _target keeps its previous value.
        for (int i = 0; i < quest.mobName.Length; i++)
        {
            if(quest.mobName[i] != null && !quest.mobName[i].isDie)
                _target = quest.mobName[i].transform;            
        }
        // Each living mob closer than the current target replaces it.
        for (int i = 1; i < quest.mobName.Length; i++)
        {
            if(quest.mobName[i] != null && Vector3.Distance(_selfTrans.position,_target.position) 
                > Vector3.Distance(_selfTrans.position, quest.mobName[i].transform.position) && !quest.mobName[i].isDie)
                _target = quest.mobName[i].transform;            
        }        
    }

    /// <summary>
    /// стрелка смотрит на ближайшего моба из тех, что есть в массиве mobs
    /// </summary>
    private void KillMobType()
    {
        float dist = Mathf.Infinity;
        foreach (ZombieMover mob in mobs)
        {
            float d = Vector3.Distance(_selfTrans.position, mob._selfTrans.position);
            // MobsType.Default accepts every mob type. Otherwise nameMob must equal the quest's
            // mobType.
            if (mob.isActiveAndEnabled)            
                if (mob.nameMob == quest.mobType || quest.mobType == GlobalManager.MobsType.Default)
                    if (d < dist && !mob.isDie)
                    {
                        dist = d;
                        _target = mob._selfTrans;
                    }
        }        
    }
}
