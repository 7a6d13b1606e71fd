using App.Src.Views.Game;
using App.Src.Views.UI;
using Kit;
using Kit.View;
using Logic.Components;
using Script.App.Src.System;
using UnityEngine;

/// <summary>
/// The scene's one game component: the tuning values, the road materials and the start.
/// </summary>
public class Game : Singleton<Game>
{
    public float TurnSpeed = 60;
    public float TurnAcc = 120;
    public float forwardSpeed = 10;
    public Material RoadMaterial;
    public Material RoadMaterialForward;

    protected override void GameSetup()
    {
        base.GameSetup();
        RoadMaterial = Resources.Load<Material>("Materials/Road");
        RoadMaterialForward = Resources.Load<Material>("Materials/RoadForward");
    }

    /// <summary>
    /// Binds the services, restores the player and shows the paused road under the title screen.
    /// </summary>
    void Start()
    {
        GameManager.Instance.Bind<CarService>().ToSingleton();
        GameManager.Instance.Bind<UserService>().ToSingleton();
        GameManager.Instance.Bind<SettingService>().ToSingleton();
        GameManager.Instance.GetInstance<UserService>().Init();
        ViewManager.Instance.Show<DriverScene>();
        ViewManager.Instance.Show<StartUI>();
    }
}
