/*
 * Keeps an axis-aligned rectangle and, when given a list of objects and a condition, calls a
 * delegate with an object's index as that object's rectangle starts, stops or keeps overlapping
 * it. Each Update compares the current overlap with the per-index state saved by the previous
 * Update, so enter and exit fire only on the frame the state flips. The owner moves the area with
 * UpdateColliderposition.
 */
using System;
using SFML.Graphics;
using SFML.System;

internal class Collider
{
    public FloatRect ColliderArea;
    GameObject[] _objectsTriggeringTrigger;
    Delegate _onTrigger;
    public  TriggerCondition? TriggerFunction = TriggerCondition.None;
    /// <summary>
    /// One flag per watched object, at the same index as in _objectsTriggeringTrigger, holding
    /// whether it overlapped at the last Update; a null object or one without a collider counts as
    /// not overlapping.
    /// </summary>
    bool[] _lastTriggerStates;
    
    /// <summary>
    /// The area-only constructor runs first and then its empty defaults are replaced. The delegate
    /// is invoked with one int argument, so it must accept an int parameter or DynamicInvoke
    /// throws.
    /// </summary>
    public Collider(FloatRect ColliderArea,  GameObject[] ObjectsToTriggerOn, TriggerCondition triggerFunction, Delegate onTriggerFunction) : this(ColliderArea) {
        _objectsTriggeringTrigger = ObjectsToTriggerOn;
        TriggerFunction = triggerFunction;
        _onTrigger = onTriggerFunction;
        _lastTriggerStates = new bool[_objectsTriggeringTrigger.Length];
        for (int i = 0; i < _lastTriggerStates.Length; i++) {
            _lastTriggerStates[i] = false;
        }
    }
    
    /// <summary>
    /// TriggerFunction is left null, so Update matches no case and the collider only serves as an
    /// area for others to test against.
    /// </summary>
    public Collider(FloatRect ColliderArea) {
        this.ColliderArea = ColliderArea;
        _objectsTriggeringTrigger = System.Array.Empty<GameObject>();
        _onTrigger = null;
        TriggerFunction = null;
        _lastTriggerStates = System.Array.Empty<bool>();
    }

    public void Update(float deltaTime) {
        switch (TriggerFunction) {
            case TriggerCondition.OnTriggerEnter:
                for (int i = 0; i < _objectsTriggeringTrigger.Length; i++) {
                    if (_objectsTriggeringTrigger[i] != null && _objectsTriggeringTrigger[i].Collider != null && 
                        _objectsTriggeringTrigger[i].Collider.ColliderArea.Intersects(ColliderArea)) {
                        // Fires once per entry: an object that stays inside keeps its flag true
                        // and is not reported again until it leaves and re-enters.
                        if (!_lastTriggerStates[i]) {
                            _onTrigger.DynamicInvoke(i);
                        }
                        _lastTriggerStates[i] = true;
                    } else {
                        _lastTriggerStates[i] = false;
                    }
                }
                break;
            case TriggerCondition.OnTriggerExit:
                for (int i = 0; i < _objectsTriggeringTrigger.Length; i++) {
                    if (_objectsTriggeringTrigger[i] != null && _objectsTriggeringTrigger[i].Collider != null && 
                        _objectsTriggeringTrigger[i].Collider.ColliderArea.Intersects(ColliderArea)) {
                        _lastTriggerStates[i] = true;
                    } else {
                        // Reports only the frame an object goes from overlapping to not, including
                        // when it becomes null or loses its collider.
                        if (_lastTriggerStates[i]) {
                            _onTrigger.DynamicInvoke(i);
                        }
                        _lastTriggerStates[i] = false;
                    }
                }
                break;
            case TriggerCondition.OnTriggerStay:
                for (int i = 0; i < _objectsTriggeringTrigger.Length; i++) {
                    if (_objectsTriggeringTrigger[i] != null && _objectsTriggeringTrigger[i].Collider != null && 
                        _objectsTriggeringTrigger[i].Collider.ColliderArea.Intersects(ColliderArea)) {
                        // No state is kept here: the delegate runs on every Update for every
                        // overlapping object.
                        _onTrigger.DynamicInvoke(i);
                    }
                }
                break;
        }
    }

    public void UpdateColliderposition(Vector2f objectPosition) {
        // Centres the area on the position while Width and Height stay unchanged: with Height 40
        // and Y 100, Top becomes 80.
        ColliderArea.Top = objectPosition.Y - ColliderArea.Height / 2;
        ColliderArea.Left = objectPosition.X - ColliderArea.Width / 2;
    }

    public void Draw(RenderWindow window) {
        // Draws a red outline through the shared DrawingUtils vertex buffer, rebuilt from the
        // area's centre.
        window.Draw(DrawingUtils.GetRectOutline(new Vector2f(ColliderArea.Left + ColliderArea.Width / 2, ColliderArea.Top + ColliderArea.Height / 2), ColliderArea.Width, ColliderArea.Height, Color.Red)
            ,PrimitiveType.LineStrip);
    }
}
