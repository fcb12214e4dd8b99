<?xml version="1.0" encoding="utf-8"?>
<!-- 选部门控件：部门树，点击部门加入“已选部门” -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" />
  <xsl:template match="/tree">
    <div id="__$departPickerDivId$__" class="pickerTree">
      <xsl:apply-templates select="folder" />
    </div>
  </xsl:template>
  <xsl:template match="folder">
    <div class="treeFolder" dpid="{@id}">
      <span class="treeFolderName" dpid="{@id}" onclick="javascript:departpicker.selectDepart(this,'__$departListDiv$__')"><xsl:value-of select="@name" /></span>
      <div class="treeChildren">
        <xsl:apply-templates select="folder" />
      </div>
    </div>
  </xsl:template>
</xsl:stylesheet>
