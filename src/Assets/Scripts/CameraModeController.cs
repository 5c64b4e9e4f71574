/*
 * Moves the camera between two preset poses, a fixed vertical view and a mouse-controlled free
 * view, blending position and rotation over transitionDuration. Assigning CurrentMode starts a
 * coroutine; Update also compares _currentMode with lastMode to catch inspector edits and starts
 * the same transition. Mouse look runs only while isFreeLooking, which the coroutine clears at its
 * start and sets only after reaching the free pose, seeding yaw and pitch from that pose. The
 * cursor is locked in free look if lockCursorInFreeLook is set and released in vertical mode.
 */
using System.Collections;
using UnityEngine;

public class CameraModeController : MonoBehaviour
{
    public enum CameraMode { Vertical, FreeLook }

    [Header("Точки привязки (заданы заранее)")]
    public Transform verticalPose;   // точка вертикального вида
    public Transform freeLookPose;   // точка свободного обзора

    [Header("Настройки перехода")]
    public float transitionDuration = 0.5f;

    [Header("Настройки свободного обзора")]
    public float mouseSensitivity = 2f;
    public float pitchMin = -89f;
    public float pitchMax = 89f;
    public bool invertY = false;
    public bool lockCursorInFreeLook = true;

    // Текущий режим управляется из вне; при смене плавно перемещаемся
    [SerializeField] private CameraMode _currentMode = CameraMode.Vertical;
    public CameraMode CurrentMode
    {
        get => _currentMode;
        set
        {
            // Assigning the mode already active does nothing, so no blend restarts.
            if (_currentMode != value)
            {
                _currentMode = value;
                // Плавный переход к новой позиции/ориентации
                StartTransition(value);
            }
        }
    }

    // Для свободного обзора
    private float yaw;
    private float pitch;
    private bool isFreeLooking = false;

    private Coroutine transitionRoutine;
    private CameraMode lastMode;

    void Start()
    {
        // Syncing lastMode first keeps Update from animating into the starting mode.
        lastMode = _currentMode;
        // Установка начального режима без анимации
        ApplyModeInstant(_currentMode);
    }

    void Update()
    {
        // Отслеживаем изменение режима из инспектора (для дебага)
        if (_currentMode != lastMode)
        {
            lastMode = _currentMode;
            StartTransition(_currentMode);
        }

        // Свободный обзор мышью
        if (isFreeLooking)
        {
            float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
            // In Unity a positive pitch tilts the view down, so by default moving the mouse up
            // lowers pitch and looks up; invertY flips that.
            float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * (invertY ? 1 : -1);

            yaw += mouseX;
            pitch += mouseY;
            // Keeps the view from flipping over; for example an accumulated 95 is held at 89.
            pitch = Mathf.Clamp(pitch, pitchMin, pitchMax);

            transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }

    // Публичные методы для смены режима (например, из других скриптов/кнопок)
    public void SetVerticalMode()
    {
        CurrentMode = CameraMode.Vertical;
    }

    public void SetFreeLookMode()
    {
        CurrentMode = CameraMode.FreeLook;
    }

    /// <summary>Переключает между двумя режимами.</summary>
    public void ToggleMode()
    {
        CurrentMode = CurrentMode == CameraMode.Vertical ? CameraMode.FreeLook : CameraMode.Vertical;
    }

    /// <summary>Запускает плавный переход к указанному режиму.</summary>
    private void StartTransition(CameraMode newMode)
    {
        // Stops a running blend so two coroutines never fight; the new one starts from wherever
        // the camera is mid-move.
        if (transitionRoutine != null)
            StopCoroutine(transitionRoutine);

        // Определяем целевую точку
        Transform targetPose = (newMode == CameraMode.Vertical) ? verticalPose : freeLookPose;
        // With no pose assigned, the mode field has already changed but the camera stays where it
        // is.
        if (targetPose == null)
        {
            Debug.LogWarning("CameraModeController: целевая точка не назначена!");
            return;
        }

        transitionRoutine = StartCoroutine(AnimateTransition(targetPose, newMode));
    }

    private IEnumerator AnimateTransition(Transform targetPose, CameraMode targetMode)
    {
        // Временно отключаем свободный обзор, пока идёт анимация
        isFreeLooking = false;

        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;
        Vector3 targetPos = targetPose.position;
        Quaternion targetRot = targetPose.rotation;

        float elapsed = 0f;
        // A duration of zero or less skips the loop and snaps straight to the pose below.
        while (elapsed < transitionDuration)
        {
            elapsed += Time.deltaTime;
            // With duration 0.5, after frames adding up to 0.25 seconds t is 0.5 and the camera is
            // halfway.
            float t = Mathf.Clamp01(elapsed / transitionDuration);

            // Плавная интерполяция позиции и поворота
            transform.position = Vector3.Lerp(startPos, targetPos, t);
            transform.rotation = Quaternion.Slerp(startRot, targetRot, t);

            yield return null;
        }

        // Фиксируем конечное положение
        transform.position = targetPos;
        transform.rotation = targetRot;

        // Если перешли в FreeLook, запоминаем текущие углы и включаем управление
        if (targetMode == CameraMode.FreeLook)
        {
            Vector3 euler = targetRot.eulerAngles;
            yaw = euler.y;
            // For example an eulerAngles x of 350 becomes -10, so the -89..89 clamp keeps it; left
            // as 350 it would jump to 89.
            pitch = Mathf.DeltaAngle(0f, euler.x); // eulerAngles даёт 0..360, а pitchMin..pitchMax считаются в -180..180
            isFreeLooking = true;
            if (lockCursorInFreeLook)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
        else
        {
            // isFreeLooking is already false from the start of the coroutine; only the cursor
            // needs releasing.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }

    /// <summary>
    /// Reaches the same end state as AnimateTransition without the blend; a missing pose leaves the
    /// camera untouched.
    /// </summary>
    private void ApplyModeInstant(CameraMode mode)
    {
        Transform pose = (mode == CameraMode.Vertical) ? verticalPose : freeLookPose;
        if (pose == null)
            return;

        transform.position = pose.position;
        transform.rotation = pose.rotation;

        if (mode == CameraMode.FreeLook)
        {
            Vector3 euler = pose.rotation.eulerAngles;
            yaw = euler.y;
            pitch = Mathf.DeltaAngle(0f, euler.x); // eulerAngles даёт 0..360, а pitchMin..pitchMax считаются в -180..180
            isFreeLooking = true;
            if (lockCursorInFreeLook)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
        else
        {
            isFreeLooking = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
