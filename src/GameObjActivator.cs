using UnityEngine;
using System.Collections;

public class GameObjActivator : MonoBehaviour
{
	private ArrayList activateObjList;
	
    /// <summary>
    /// Подготовка компонента к запуску.
    /// </summary>
	private void Awake()
	{
		activateObjList = new ArrayList();
	}
	
    /// <summary>
    /// Регулярное обновление состояния компонента и связанных с ним объектов.
    /// Обрабатываем объекты, у которых заканчивается timeout.
    /// </summary>
	private void Update()
	{
		if (activateObjList.Count > 0)
		{
			ActivateObj activateObj;
			// The list is walked backwards so RemoveAt(i) does not shift entries that have not
			// been visited yet.
			for (int i = activateObjList.Count - 1; i >=0; i--)			// Для корректного удаления элементов перебираем массив с конца! при i--
			{
				activateObj = (ActivateObj) activateObjList[i];
				if (activateObj.startTime + activateObj.delay < Time.time)	// Если времени ожидания прошло достаточно, то обрабатываем объект.
				{
					// Entries marked isAfterLoadingLevel wait past their delay until no scene is
					// loading.
					if (! activateObj.isAfterLoadingLevel ||				// Если объект требует обработки после загрузки уровня, то ожидаем окончания загрузки.
					    activateObj.isAfterLoadingLevel && ! Application.isLoadingLevel)
					{
						// A null object is dropped from the list without being processed.
						if (activateObj.activateObj != null)
						{
			            	Processing(activateObj);
						}
	            		activateObjList.RemoveAt(i);
					}
				}
			}
		}
	}
	
    public void SetActivation(GameObject obj, float delay, bool isAfterLoadingLevel = false)
	{
		// Only a zero delay that does not wait for loading is applied at once. Every other request
		// waits for at least one Update.
		if (delay == 0f && ! isAfterLoadingLevel)			// Если объект активируем без задержки, то обработка - сразу же.
		{
			Processing(new ActivateObj(obj, delay, isAfterLoadingLevel, true));
		}
		else
		{
			activateObjList.Add(new ActivateObj(obj, delay, isAfterLoadingLevel, true));
		}
    }
    
    public void SetDeactivation(GameObject obj, float delay, bool isAfterLoadingLevel)
	{
		if (delay == 0f && ! isAfterLoadingLevel)			// Если объект активируем без задержки, то обработка - сразу же.
		{
			Processing(new ActivateObj(obj, delay, isAfterLoadingLevel, false));
		}
		else
		{
			activateObjList.Add(new ActivateObj(obj, delay, isAfterLoadingLevel, false));
		}
    }
	
    /// <summary>
    /// Обработка объекта в методе Update обработка обработка всех объектов отложенного
    /// включения или выключения с учетом времени задержки объекта.
    /// </summary>
	private void Processing(ActivateObj obj)
	{
		obj.activateObj.SetActive(obj.isActivation);
        if (obj.isActivation)
        {
            // Only activation broadcasts OnActivate, and it reaches the whole child hierarchy.
            obj.activateObj.BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
        }
	}
	
    /// <summary>
    /// Класс для хранения объектов отложенного включения или выключения с 
    /// учетом времени задержки объекта.
    /// </summary>
    private class ActivateObj
    {
		public float startTime;
		public float delay;
		public GameObject activateObj;
		public bool isActivation;                   // Включение = true, олключение = false.
		public bool isAfterLoadingLevel;            // Объект активируется после загрузки уровня.
		
        public ActivateObj(GameObject obj, float delay1, bool isAfterLoadingLevel1, bool isActivation1)
        {
			if (obj == null)
			{
				Debug.LogWarning("GameObjActivator.ActivateObj parameter 'obj' is null! [delay1=" + delay1 + ", isAfterLoadingLevel1=" + isAfterLoadingLevel1 + ", isActivation1=" + isActivation1 + "]");
			}
			
			activateObj = obj;
			delay = delay1;
			// The delay is measured from creation, using scaled Time.time.
			startTime = Time.time;
			isAfterLoadingLevel	= isAfterLoadingLevel1;
			isActivation = isActivation1;
		}
    }
}
