using System;
using System.Collections.Generic;
using System.Linq;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models
{
    /// <summary>
    /// Структура KdsItem имеет несколько особенностей:
    /// - Структура КдсItem должна быть уникальна в рамках группы приготовления. Если полученный список структур КдсItemов имеет повторяющиеся структуры, то в группе следует группировать. Например: при приготовлении безалкогольных напитков и напитков для бара имеем два заказа: [1 x Колу, 1 x Пино Нуар] и [1 x Пепси, 1 x Пино Нуар]. В группе Напитки должно отобразиться: Кола x1 Пепси x1 Пино Нуар x 2. Но в этих структурах есть поля Qty и Cooked, которые могут измениться и форма отображения также измениться. Для того, чтобы это учитывать, в классе KdsItem переопределены методы Equals и GetHashCode, которые не учитывают свойства Qty и Cooked. То есть сравнение структур происходит по ее имени и имени каждой ее модификаторов-KdsItemModifier(Но не в порядке из следования, а используя алгоритм максимально приближенный к множеству). Модификаторы структуры также являются KdsItemModifier, и учитываются их имена и кол-во. При использовании Dictionary<K,V> и List<T> это обеспечивает автоматическую группировку структур.
    /// </summary>
    public class KdsItem
    {
        public string Name { get; }
        /// <summary>
        /// Qty and Cooked change in place when equal items merge, which is why Equals leaves them
        /// out.
        /// </summary>
        public decimal Qty { get; set; }

        public bool Cooked { get; set; }

        public List<KdsItemModifier> Modifiers { get; }

        /// <summary>
        /// The modifiers list is kept by reference, not copied.
        /// </summary>
        public KdsItem(string name, decimal qty, bool cooked, List<KdsItemModifier> modifiers)
        {
            Name = name;
            Qty = qty;
            Cooked = cooked;
            Modifiers = modifiers;
        }

        public KdsItem(string name, decimal qty, bool cooked) : this(name, qty, cooked, new List<KdsItemModifier>()) { }

        public override bool Equals(object obj)
        {
            var item = obj as KdsItem;
            if (item == null)
                return false;

            // Modifiers are sorted by name and compared with KdsItemModifier.Equals, so their
            // amounts count. Modifiers sharing a name keep their original relative order.
            if (Name == item.Name && Modifiers.Count == item.Modifiers.Count)
            {
                var ownModifiers = Modifiers.OrderBy(mod => mod.Name);
                var otherModifiers = item.Modifiers.OrderBy(mod => mod.Name);

                return ownModifiers.SequenceEqual(otherModifiers);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses only Name, so equal items share a hash and the hash stays stable while Qty and
            // Cooked change.
            return Name?.GetHashCode() ?? 0;
        }
    }
}
