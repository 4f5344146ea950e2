/*
 * Records, for one field, the name of another member and a value to compare against. As a
 * PropertyAttribute, it is what a Unity property drawer registered for this type receives.
 */
namespace veldedex
{
    using System;
    using UnityEngine;

    [AttributeUsage(AttributeTargets.Field)]
    public class ConditionAttribute : PropertyAttribute
    {
        private string m_propertyToCheck;
        private object m_compareValue;

        public string PropertyToCheck
        {
            get
            {
                return this.m_propertyToCheck;
            }
            set
            {
                this.m_propertyToCheck = value;
            }
        }

        public object CompareValue
        {
            get
            {
                return this.m_compareValue;
            }
            set
            {
                this.m_compareValue = value;
            }
        }

        /// <summary>
        /// Attribute arguments must be compile-time constants, typeof expressions or enum values,
        /// so CompareValue is limited to these; it defaults to null.
        /// </summary>
        public ConditionAttribute(string propertyToCheck, object compareValue = null)
        {
            this.m_propertyToCheck = propertyToCheck;
            this.m_compareValue = compareValue;
        }
    }
}
