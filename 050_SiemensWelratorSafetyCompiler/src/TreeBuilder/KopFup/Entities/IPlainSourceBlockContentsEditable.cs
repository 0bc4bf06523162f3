/*
 * Extends IPlainSourceBlockContents with Add for one content item; IKopFupBlFactory creates it.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface IPlainSourceBlockContentsEditable : IPlainSourceBlockContents {
    void Add(IPlainSourceBlockContent content);
  }
}
