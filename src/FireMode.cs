using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class FireMode : MonoBehaviour
{
    
    //скрипт управления режимом стрельбы
    public Game game;
    
    //кнопки
    [Header("UI")]
    public Button soundBtn;
    public Button vibroBtn;
    public Button reloadBtn;
    public Button lightBtn;
    public Button laserBtn;
    public Button mode3dBtn;
    public Button aimBtn;
    public Button screenBtn;
    
    //прочее
    public Text ammoText;
    public bool isReady = true;
    public bool isCanShot = true;
    public List<GameObject> dotList;
    public Transform dotsTrans;
    
    [Header("Ресурсы")]
    public List<Sprite> soundSprite;     //иконки стандартных кнопок
    public List<Sprite> vibroSprite;
    public List<Sprite> aimSprite;
    public List<Sprite> mode3DSprite;
    public List<Sprite> lightSprite;
    public List<Sprite> laserSprite;
    
    public GameObject bulletPrefab;    //префаб гильзы, которая выпадает при выстреле
    
    //параметры
    [Header("Параметры")]
    public BoolReactiveProperty is3DMode;    //3D режим
    public BoolReactiveProperty is3DFace;    //3D режим: Взгляд
    public BoolReactiveProperty isLaser;     //лазер сработал или нет
    public BoolReactiveProperty isLight;     //фонарик сработал или нет
    public IntReactiveProperty ammoCurrent;  //тек.кол-во патронов в магазине
    public bool isSilencer;   //глушитель на оружии или нет
    public bool isFireLow;    //низкочастотная вспышка
    
    private int weaponNum;      //какое оружие из игры выбранно
    private Weapon weapon;      //компонент выбранного оружия
    private bool isPressedScreenBtn = false;    //экранная кнопка нажата или нет

    private CompositeDisposable disposable;      //контейнер таймеров
    private CompositeDisposable shotDisposable;  //контейнер таймеров      
    
    private GameObject laserPartObj;    //объект луча лазера
    private GameObject lightPartObj;    //объект свечения фонарика
    private int laserType;   //цвет лазера: 0-красный, 1-зеленый, 2-фиолетовый
    
    private void OnEnable()
    {
        disposable = new CompositeDisposable();
        shotDisposable = new CompositeDisposable();
        Invoke("StartSet", 0.02f);
    }

    private void OnDisable()
    {
        disposable.Clear();
        foreach (var t in FindObjectsOfType<AudioSource>())
        {
            t.Stop();
        }
        isPressedScreenBtn = false;
        game.webCamera.PlayCamera(false);
    }
    
    private void StartSet()
    {
        weaponNum = game.ui.chooseItem;
        weapon = game.weaponList[weaponNum];
        game.buildMode.dataSave = game.buildMode.LoadProgress();   //получение сохраняемых данных
        game.buildMode.ShowProgress();   //отображение камуфляжа
        weapon.transform.parent.gameObject.SetActive(true);   //показать выбранное оружие
        if (!is3DMode.Value)
        {
            weapon.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            aimBtn.gameObject.SetActive(false);   //кнопка Взгляд на объект - скрыта
        }
        if(weapon.magTrans)weapon.magTrans.localPosition = weapon.startMagPosition;    //магазин патронов - на начальное положение
        isReady = true;    //можно перезаряжаться
        ammoCurrent.Value = weapon.ammo;  //сброс текущего кол-во патронов в магазине - полный
        isCanShot = true;  //можно стрелять
        
        isPressedScreenBtn = false;   //экранная кнопка - не нажата
        reloadBtn.interactable = true;   //разрешения работы экранной кнопки перезарядки
        
        foreach (var dot in dotList)       //скрыть все точки-указатели-лазера
        {                     
            dot.SetActive(false);
        }
        
        checkLaser();     //проверка установлен ли на оружии Лазерный модуль
        checkLight();     //проверка установлен ли на оружии фонарик
        isLaser.Value = laserPartObj;   //рабочее состояние лазера - включено, если лазер установлен
        isLight.Value = false;    //рабочее состояние фонарика - выключено

        show2DMode();      //отображение 2D-режима
        
        weapon.particle.transform.position = findBarrel();   //позиция вспышки - на позиции ствола оружия
        
        checkFireLow();   //проверка низкочастотная ли вспышка
        var t1 = weapon.particle.transform.Find("Explosion");      //частота вспышки: высокочастотная
        var t2 = weapon.particle.transform.Find("Smoke1");         //частота дыма: высокочастотный
        var t3 = weapon.particle.transform.Find("ExplosionL");     //частота вспышки: низкочастотная
        var t4 = weapon.particle.transform.Find("Smoke1L");        //частота дыма: низкочастотный
        if (t1)t1.gameObject.SetActive(!isFireLow);
        if (t2)t2.gameObject.SetActive(!isFireLow);
        if (t3)t3.gameObject.SetActive(isFireLow);
        if (t4)t4.gameObject.SetActive(isFireLow);
    }

    private void Start()
    {
        //контроль состояния отображения иконок управляющих звуком|вибро
        Preferences.soundEnabled
            .Subscribe(b => soundBtn.image.sprite = soundSprite[b ? 1 : 0])
            .AddTo(this);
        Preferences.vibrationEnabled
            .Subscribe(b => vibroBtn.image.sprite = vibroSprite[b ? 1 : 0])
            .AddTo(this);
        
        //контроль состояния отображения иконки кнопок управления режимом стрельбы: 3D | Aim
        is3DMode
            .Subscribe(b => mode3dBtn.image.sprite = mode3DSprite[b ? 1 : 0])
            .AddTo(this);
        is3DFace
            .Subscribe(b => aimBtn.image.sprite = aimSprite[b ? 1 : 0])
            .AddTo(this);
        
        weapon = game.weaponList[weaponNum];    //выбранное оружие
        
        //контроль показателя патронов в магазине - отображение значения на Text элемента
        ammoCurrent.Subscribe(i =>
        {
            ammoText.text = i + "<size=7>/" + weapon.ammo + "</size>";
            if (i <= 0)
            {
                if(game.ui.isFireMode.Value)Observable.Timer(System.TimeSpan.FromSeconds(0.1f)).Subscribe(_ => btnReload());
            }
        }).AddTo(this);
        
        //контроль иконок кнопок Фонарик | Лазер - в зависимости от рабочего состояния 
        isLight
            .Subscribe(b =>
            {
                lightBtn.image.sprite = lightSprite[b ? 1 : 0];
                if(lightPartObj)lightPartObj.SetActive(b);
                game.flash.flashToggle(b);   //фонарик телефона - вслед за фонариком оружия
            })
            .AddTo(this);
        
        //состояние лазера
        isLaser
            .Subscribe(b =>
            {
                laserBtn.image.sprite = laserSprite[b ? 1 : 0];
                if(laserPartObj)laserPartObj.SetActive(b);
                foreach (var dot in dotList)
                {                     
                    dot.SetActive(false);
                }
                if(is3DMode.Value)dotList[laserType].SetActive(b);
            })
            .AddTo(this);
    }

    //методы кнопок
    
    //выстрел
    public void btnDownShot()
    {
        if (weaponNum != 4 && weaponNum != 5)   //для всех, кроме двух снайперок
        {
            if (isCanShot)
            {
                Shot();
            }
        }
        else if (isCanShot)      //для снайперок
        {
            shotDisposable.Clear();
            isPressedScreenBtn = true;
            //проверка состояния нажатия кнопки и отсчета времени между выстрелами
            Observable.Interval(System.TimeSpan.FromSeconds(weapon.timeShot)).StartWith(0L)
                .TakeWhile(_ => isPressedScreenBtn).Subscribe(_ => Shot()).AddTo(shotDisposable);
        }
    }

    //экранная кнопка - отпущена
    public void btnUpShot()
    {
        isPressedScreenBtn = false;
    }
    
    //анимация выстрела
    public void Shot()
    {
        if (ammoCurrent.Value <= 0) return;   //если патронов нет - выходим
        if (!isReady) return;   //если процесс перезарядки еще не закончен - выходим
        
        isCanShot = false;     //запрет на еще один одновременный выстрел
        ammoCurrent.Value -= 1;   //уменьшение кол-ва патронов в магазине
        if (Preferences.vibrationEnabled.Value)   //если вибро включено
        {
            Vibration.Vibrate(75);                //устройство вибрирует
        }
        
        //анимации
        weapon.transform.parent.transform.DOLocalMove(weapon.endRecoilPosition, weaponNum != 4 && weaponNum != 5 ? 0.1f : 0.075f)
            .OnComplete(() => 
                weapon.transform.parent.transform.DOLocalMove(weapon.startRecoilPosition, weaponNum != 4 && weaponNum != 5 ? 0.2f : 0.075f));    //перемещение оружия из-за отдачи
        weapon.transform.parent.transform.DOLocalRotate(weapon.endRecoilAngle, weaponNum != 4 && weaponNum != 5 ? 0.1f : 0.075f)
            .OnComplete(() => 
                weapon.transform.parent.transform.DOLocalRotate(weapon.startRecoilAngle, weaponNum != 4 && weaponNum != 5 ? 0.2f : 0.075f));    //поворот оружия из-за отдачи
        
        weapon.triggerTrans.DOLocalMove(weapon.endTriggerPosition, 0.15f)
            .OnComplete(() => 
                weapon.triggerTrans.DOLocalMove(weapon.startTriggerPosition, 0.15f));   //анимация движения спускового крючка
        weapon.triggerTrans.DOLocalRotate(weapon.endTriggerAngle, 0.15f)
            .OnComplete(() => 
                weapon.triggerTrans.DOLocalRotate(weapon.startTriggerAngle, 0.15f));    //анимация поворота спускового крючка
        
        weapon.sliderTrans.DOLocalMove(weapon.endSliderPosition, weaponNum != 4 && weaponNum != 5 ? 0.075f : 0.05f)
            .OnComplete(() => weapon.sliderTrans.DOLocalMove(weapon.startSliderPosition, weaponNum != 4 && weaponNum != 5 ? 0.075f : 0.05f));  //движение затвора при этом
        
        //смещение точек-указателей лазера при отдаче
        dotsTrans.DOLocalMoveY(60, weaponNum != 4 && weaponNum != 5 ? 0.1f : 0.075f)
            .OnComplete(() => 
                dotsTrans.DOLocalMoveY(0, weaponNum != 4 && weaponNum != 5 ? 0.1f : 0.075f));

        bulletUp(weapon.bulletPlaceTrans);    //выпадание гильзы из оружия
        
        weapon.particle.Stop();   //стоп партикль - отмена предыдущей вспышки
        weapon.particle.Play();   //запуск партикль - новая вспышка

        if (weaponNum <= 5)    //для пистолетов и снайперок
        {
            checkSilence();    //проверка установлен ли глушитель
            if (!isSilencer)   //без глушителя
            {
                weapon.shotSndList[Random.Range(0, 2)].Play();  //выстрел случайного из двух звуков        
            }
            else      //с глушителем
            {
                weapon.shotSilenceSndList[Random.Range(0, 2)].Play();   //выстрел случайного из двух звуков        
            }

            if (weaponNum == 5 || weaponNum == 4)     //для снайперок
            {
                weapon.boltTrans.DOLocalMove(weapon.endBoltPosition, 0.05f)
                    .OnComplete(() =>
                        weapon.boltTrans.DOLocalMove(weapon.startBoltPosition, 0.05f));    //анимация движения ручки затвора
            }
        }
        else if (weaponNum == 6)    //для ружья
        {
            weapon.shotSndList[Random.Range(0, 2)].Play();   //выстрел случайного из двух звуков          
        }
        else     //для автомата
        {
            weapon.shotSndList[Random.Range(0, 2)].Play();   //выстрел случайного из двух звуков
            Observable.Timer(System.TimeSpan.FromSeconds(weapon.timeShot / 2f)).Subscribe(_ =>     //с таймаутом, когда пуля покинула оружие
            {
                if (ammoCurrent.Value != 0)           //если в магазине еще остались патроны
                {
                    weapon.pumpSnd.Play();            //звук "перенаркачки"
                    weapon.pumpTrans.DOLocalMove(weapon.endPumpPosition, 0.10f)
                        .OnComplete(() =>
                            weapon.pumpTrans.DOLocalMove(weapon.startPumpPosition, 0.10f));    //анимация "перенаркачки"
                }
            });
        }

        //разрешение продолжить выстрелы
        Observable.Timer(System.TimeSpan.FromSeconds(weapon.timeShot)).Subscribe(_ => isCanShot = true);
    }
    
    //перезарядка
    public void btnReload()
    {
        game.ui.clickSnd.Play();     //проигрывание звука клика кнопки
        reloadBtn.interactable = false;     //блокировка кнопки перезарядки

        isReady = false;            //запрет перезарядке пока она выполняется
        if (weaponNum <= 5)     //для пистолетов и снайперок
        {
            weapon.magoutSnd.Play();   //проигрывание звука извлечения магазина с патронами
            weapon.magTrans.DOLocalMove(weapon.endMagPosition, 0.2f);  //анимация извлечения магазина с патронами
            if(weaponNum <= 3)weapon.sliderTrans.DOLocalMove(weapon.endSliderPosition, 0.2f);   //для пистолетов - дополнительное движение затвора
            game.ui.gunTrans.DOLocalRotate(new Vector3(30f, game.ui.gunTrans.localRotation.eulerAngles.y, game.ui.gunTrans.localRotation.eulerAngles.z), 0.4f);  //анимация оружия - изменение локального вращения оружия
            Observable.Timer(System.TimeSpan.FromSeconds(0.4f)).Subscribe(_ =>    //с таймаутом
            {
                ammoCurrent.Value = weapon.ammo;     //полное восстановление кол-ва патронов в магазине
                weapon.magTrans.DOLocalMove(weapon.startMagPosition, 0.4f)
                    .SetEase(Ease.Linear);   //анимации магазина с патронами
            }).AddTo(disposable);
            Observable.Timer(System.TimeSpan.FromSeconds(0.8f)).Subscribe(_ =>      //с таймаутом
            {
                weapon.maginSnd.Play();      //проигрывание звука вставки магазина с патронами           
                if (weaponNum <= 3)weapon.sliderTrans.DOLocalMove(weapon.startSliderPosition, 0.2f);   //для пистолетов - дополнительное движение затвора
                else
                {
                    weapon.sliderTrans.DOLocalMove(weapon.endSliderPosition, 0.25f)
                        .OnComplete(() => 
                            weapon.sliderTrans.DOLocalMove(weapon.startSliderPosition, 0.25f));   //иначе - движение затвора
                }
                game.ui.gunTrans.DOLocalRotate(new Vector3(0f, game.ui.gunTrans.localRotation.eulerAngles.y, game.ui.gunTrans.localRotation.eulerAngles.z), 0.4f);   //анимация оружия - изменение локального вращения оружия
            }).AddTo(disposable);
            Observable.Timer(System.TimeSpan.FromSeconds(1.300f)).Subscribe(_ => //с таймаутом
            {
                weapon.sliderSnd.Play();      //проигрывание звука движения затвора
                //разрешение перезарядки
                isReady = true;
                reloadBtn.interactable = true;
            }).AddTo(disposable);
        }
        else   //для автомата и ружья
        {
            weapon.reloadSnd.Play();    //проигрывание звука перезарядки
            //постепенное добавлении патронов в магазин оружия
            Observable.Interval(System.TimeSpan.FromSeconds(0.2f))
                .Delay(System.TimeSpan.FromSeconds(1.4f)).TakeWhile(_ => ammoCurrent.Value < weapon.ammo).Subscribe(_ =>
                {
                    weapon.insertSndList[Random.Range(0, 2)].Play();  //проигрывание случайного из двух звуков добавления патронов
                    ammoCurrent.Value += 1;      //добавление 1 патрона в текущее кол-во
                }).AddTo(disposable);
            Observable.Timer(System.TimeSpan.FromSeconds(1.4f + 0.2f * (weapon.ammo - ammoCurrent.Value))).Subscribe(_ =>     //с таймаутом
            {
                //разрешение перезарядки
                isReady = true;
                reloadBtn.interactable = true;
            }).AddTo(disposable);
        }
    }
    
    //3D – переключение между 3D-режимом и 2D-режимом
    public void btn3DMode()
    {
        is3DMode.Value = !is3DMode.Value;
        if (is3DMode.Value)     //3D-значение режима true
        {
            show3DMode();    //показать 3D-режим
        }
        else     //режим 3D-режим false
        {
            show2DMode();    //показать 2D-режим
        }
    }
    
    //Aim – переход в режим Взгляд
    public void btn3DFace()
    {
        is3DFace.Value = !is3DFace.Value;     //значение режима Взгляд||Оружие: true|false
        if (is3DFace.Value)
        {
            show3DModeFace();  //показать режим Взгляд
        }
        else
        {
            show3DMode();      //показать 3D-режим
        }
    }
    
    //включение||выключение фонарика
    public void btnLight()
    {
        isLight.Value = !isLight.Value;
        isLaser.Value &= !isLight.Value;
    }
    
    //включение||выключение лазера
    public void btnLaser()
    {
        isLaser.Value = !isLaser.Value;
        isLight.Value &= !isLaser.Value;
    }
    
    //методы вспомогательные
    
    //отображение 3D-режима
    public void show3DMode()
    {
        game.camera.orthographic = false;   //отключить ортографический вид: включить перспективный
        //WebCamera
        game.webCamera.gameObject.SetActive(true);   //включаем камеру
        
        //смещение оружия в нужную позицию и под нужным углом
        game.ui.gunTrans.DOLocalMove(game.ui.mode3DPosition, 0.2f);
        game.ui.gunTrans.DOLocalRotate(game.ui.mode3DAngle, 0.2f);
        aimBtn.gameObject.SetActive(true);   //показать кнопку Взгляд
        is3DFace.Value = false;
        foreach (var dot in dotList)    //скрыть все "указатели" лазера
        {                     
            dot.SetActive(false);
        }
        dotList[laserType].SetActive(is3DMode.Value && isLaser.Value);    //включить нужный "указатель" лазера
        game.webCamera.rawImage.transform.DOScale(1f, 0.3f);   //обычный масштаб изображения с камеры
    }
    
    //отображение режима Взгляд
    public void show3DModeFace()
    {
        game.camera.orthographic = false;   //отключить ортографический вид: включить перспективный
        //WebCamera
        game.webCamera.gameObject.SetActive(true);   //включаем камеру

        //смещение оружия в нужную позицию и под нужным углом
        game.ui.gunTrans.DOLocalMove(game.ui.mode3DFacePosition, 0.2f);
        game.ui.gunTrans.DOLocalRotate(game.ui.mode3DFaceAngle, 0.2f);
        aimBtn.gameObject.SetActive(true);   //показать кнопку Взгляд
        game.webCamera.rawImage.transform.DOScale(1.5f, 0.3f);   //увеличить изображение с камеры
    }
    
    //отображение 2D-режима
    public void show2DMode()
    {
        game.camera.orthographic = true;   //включить ортографический вид          
        //WebCamera
        game.webCamera.gameObject.SetActive(false);   //отключаем камеру
        game.webCamera.PlayCamera(false);             //выключаем изображение с камеры

        //смещение оружия в нужную позицию и под нужным углом
        game.ui.gunTrans.DOLocalMove(game.ui.mode2DPosition, 0.2f);
        game.ui.gunTrans.DOLocalRotate(game.ui.mode2DAngle, 0.2f);
        aimBtn.gameObject.SetActive(false);   //скрыть кнопку Взгляд
        foreach (var dot in dotList)    //скрыть все "указатели" лазера
        {                     
            dot.SetActive(false);
        }
        //для пистолетов - затвор на начальное положение
        if (weaponNum <= 3 &&  weapon)  
            weapon.sliderTrans.localPosition = weapon.startSliderPosition;
    }
    
    //проверка, установлен ли глушитель
    public void checkSilence()
    {
        for (int i = 1; i < 6; i++)
        {
            Transform t = weapon.transform.Find("mod_silencer_" + i);
            if (t && t.gameObject.activeSelf)
            {
                isSilencer = true;         
                return;
            }
        }
        isSilencer = false;
    }

    public void checkFireLow()
    {
        Transform t = weapon.transform.Find("mod_barrel_3");
        if (t && t.gameObject.activeSelf)
        {
            isFireLow = true;         
            return;
        }
        t = weapon.transform.Find("mod_barrel_5");
        if (t && t.gameObject.activeSelf)
        {
            isFireLow = true;       
            return;
        }
        isFireLow = false;
    }
    
    //выбрасывание гильзы при выстреле
    public void bulletUp(Transform trans)
    {
        GameObject bullet = Instantiate(bulletPrefab);
        bullet.transform.localScale = Vector3.one;
        bullet.transform.position = trans.position;
        bullet.transform.rotation = trans.rotation;

        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        Transform gilza = null;

        if(weaponNum <= 3)
            gilza = bullet.transform.Find("h");
        if(weaponNum == 4 || weaponNum == 5)
            gilza = bullet.transform.Find("r");
        if(weaponNum == 6 || weaponNum == 7)
            gilza = bullet.transform.Find("s");
        
        if(gilza) gilza.gameObject.SetActive(true);

        Vector3 force = bullet.transform.up * Random.Range(-10f, -5f) + 
                        bullet.transform.right * Random.Range(20f, 40f) + 
                        bullet.transform.forward * Random.Range(-3f, 3f);
        if (weaponNum <= 3)
        {
            force = bullet.transform.up * Random.Range(40f, 50f) + 
                    bullet.transform.right * Random.Range(-5f, 5f) + 
                    bullet.transform.forward * Random.Range(-5f, 5f);
        }

        Vector3 torque = Vector3.up * Random.Range(-5f, 5f) + 
                         Vector3.back * Random.Range(-5f, 5f) + 
                         Vector3.right * Random.Range(-5f, 5f);
        rb.AddForce(force, ForceMode.Impulse);
        rb.AddTorque(torque, ForceMode.Impulse);
        Destroy(bullet, 2.5f);
    }
    
    //проверка есть ли лазерный модуль на оружии
    public void checkLaser()
    {
        laserType = 0;
        //обычный лазер
        for (int i = 1; i < 5; i++)
        {
            Transform t = weapon.transform.Find("mod_laser_" + i);
            if (t && t.gameObject.activeSelf)
            {
                laserBtn.gameObject.SetActive(true);     //отобразить кнопу Лазер
                laserPartObj = weapon.transform.Find("mod_laser_" + i + "_beam").gameObject;    //запомнить объект луча лазера
                if (game.db.partDictinary[game.buildMode.stringToPart("mod_laser_" + i)].name.Contains("GREEN")) //если название обвеса содержит Green - лазер зеленый
                {
                    laserType = 1;
                }
                if (game.db.partDictinary[game.buildMode.stringToPart("mod_laser_" + i)].name.Contains("TRIBEAM")) //если название обвеса содержит Tribeam - лазер фиолетовый
                {
                    laserType = 2;
                }
                return;
            }
        }
        //лазер фонарика
        for (int i = 1; i < 3; i++)
        {
            Transform t = weapon.transform.Find("mod_flashlaser_" + i);
            if (t && t.gameObject.activeSelf)
            {
                laserBtn.gameObject.SetActive(true);    //отобразить кнопу Лазер
                laserPartObj = weapon.transform.Find("mod_flashlaser_" + i + "_beam").gameObject;    //запомнить объект луча лазера
                return;
            }
        }
        //нет на оружии лазера
        laserPartObj = null;
        laserBtn.gameObject.SetActive(false);   //спрятать кнопу Лазер
    }
    
    //проверка есть ли на оружии фонарик
    public void checkLight()
    {
        //обычный фонарик
        for (int i = 1; i < 3; i++)
        {
            Transform t = weapon.transform.Find("mod_flashlight_" + i);
            if (t && t.gameObject.activeSelf)
            {
                lightBtn.gameObject.SetActive(true);      //отобразить кнопу Фонарик
                lightPartObj = weapon.transform.Find("mod_flashlight_" + i + "_light").gameObject;   //объект обеспечивающий свечение
                return;
            }
        }
        //лазерный фонарик
        for (int i = 1; i < 3; i++)
        {
            Transform t = weapon.transform.Find("mod_flashlaser_" + i);
            if (t && t.gameObject.activeSelf)
            {
                lightBtn.gameObject.SetActive(true);     //отобразить кнопу Фонарик
                lightPartObj = weapon.transform.Find("mod_flashlaser_" + i + "_light").gameObject;  //объект обеспечивающий свечение
                return;
            }
        }
        //нет на оружии Фонарика
        lightPartObj = null;
        lightBtn.gameObject.SetActive(false);      //спрятать кнопу Фонарик
    }
    
    //поиск позиции вспышки - точки ствола оружия
    public Vector3 findBarrel()
    {
        for (int i = 0; i < weapon.transform.childCount; i++)
        {
            var t = weapon.transform.GetChild(i).Find("explosionPoint");
            if (t && t.gameObject.activeInHierarchy)
            {
                return t.transform.position;
            } 
        }
        var t2 = weapon.transform.Find("explDefault");
        if (t2 && t2.gameObject.activeInHierarchy)
        {
            return t2.transform.position;
        }
        return Vector3.zero;
    }
}
