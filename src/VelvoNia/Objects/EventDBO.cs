using System;
using UnityEngine;
using VelvoNia.Helpers;

namespace VelvoNia.Objects
{
    public class EventDBO
    {
        #region Properties

        public string ID { get; set; }

        public bool Active { get; set; }

        public bool Participate { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

		public string Prizes { get; set; }

		public string Goals { get; set; }

		public string Enemy { get; set; }

		public string Airplane { get; set; }

		public DateTime ValidFrom { get; set; }

		public DateTime ValidTo { get; set; }

		public string Duration { get; set; }

		public bool IsVip { get; set; }

		public string Image { get; set; }

		public bool survival { get; set; }

        #endregion

        public EventDBO() {}

        /// <summary>
        /// Each field is set only when its key is present; missing keys keep the defaults, such as
        /// DateTime.MinValue and false.
        /// </summary>
        public EventDBO(DBObject dbObject) 
        {
            object tempObject = null;

            if (dbObject.TryGetValue("event_id", out tempObject))
            {
                this.ID = tempObject.ToString();
            }
            if (dbObject.TryGetValue("name", out tempObject))
            {
                this.Name = tempObject.ToString();
            }
            if (dbObject.TryGetValue("description", out tempObject))
            {
                this.Description = tempObject.ToString();
            }
			if (dbObject.TryGetValue("prizes", out tempObject))
			{
				this.Prizes = tempObject.ToString();
			}
			if (dbObject.TryGetValue("goals", out tempObject))
			{
				this.Goals = tempObject.ToString();
			}
			if (dbObject.TryGetValue("validFrom", out tempObject))
			{
				// DateTime.Parse and bool.Parse throw on malformed values, so one bad field fails
				// the whole record.
				this.ValidFrom = DateTime.Parse(tempObject.ToString());
			}
			if (dbObject.TryGetValue("validTo", out tempObject))
			{
				this.ValidTo = DateTime.Parse(tempObject.ToString());
			}
			if (dbObject.TryGetValue("duration", out tempObject))
			{
				this.Duration = tempObject.ToString();
			}
			if (dbObject.TryGetValue("isVip", out tempObject))
			{
				this.IsVip = bool.Parse(tempObject.ToString());
			}
			if (dbObject.TryGetValue("enemy", out tempObject))
			{
				this.Enemy = tempObject.ToString();
			}
			if (dbObject.TryGetValue("airplane", out tempObject))
			{
				this.Airplane = tempObject.ToString();
			}
			if (dbObject.TryGetValue("survival", out tempObject))
			{
				this.survival = bool.Parse(tempObject.ToString());
			}

			// Active means ValidFrom is at or before now and now is before ValidTo, using Shanghai
			// time. If validTo is missing, ValidTo stays MinValue and the event is never active.
			var now = InternetTime.ShanghaiNow;
			this.Active = now >= ValidFrom && now < ValidTo;
        }
    }
}
