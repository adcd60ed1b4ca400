/*
 * Static hub of gameplay events: code subscribes to an On… event, and any caller raises it through
 * the paired method without holding a reference to the subscriber. Each raise uses ?.Invoke, so
 * raising with no subscribers does nothing, and handlers added after a raise never see it.
 */
using System;

/// <summary>
/// Various events used during gameplay
/// </summary>
public static class Events
{
    public static event Action OnBreakoutEndGame;
    public static void BreakoutEndGame()
    {
        OnBreakoutEndGame?.Invoke();
    }

    public static event Action OnBreakoutStartGame;
    public static void BreakoutStartGame()
    {
        OnBreakoutStartGame?.Invoke();
    }

    public static event Action<float> OnBreakoutSetSpeed;
    public static void BreakoutSetSpeed(float speed)
    {
        OnBreakoutSetSpeed?.Invoke(speed);
    }

    public static event Action OnBreakoutReduceBalls;
    public static void ReduceBalls()
    {
        OnBreakoutReduceBalls?.Invoke();
    }

    public static event Action OnBreakoutAddBalls;
    public static void AddBalls()
    {
        OnBreakoutAddBalls?.Invoke();
    }

}
