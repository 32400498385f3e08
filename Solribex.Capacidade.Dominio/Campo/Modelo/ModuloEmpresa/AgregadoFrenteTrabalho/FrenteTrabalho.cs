/*
 * Models a named work front that carries two separate permissions, one for planning and one for
 * viewing the planning, both set by the constructor. Each permission has its own mutator, and each
 * setter assigns only its own property. Both mutators pass the current value, the new value and a
 * setter to Alteracao.Aplicar and return its events.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho
{
    public sealed class FrenteTrabalho(IdentidadeFrenteTrabalho identidade, NomeEntidade nome, PermissaoPlanejamento permissaoPlanejamento,
        PermissaoVisualizacaoPlanejamento permissaoVisualizacaoPlanejamento) : AgregadoNomeado<IdentidadeFrenteTrabalho>(identidade, nome)
    {
        public PermissaoPlanejamento PermissaoPlanejamento { get; private set; } = permissaoPlanejamento;

        public PermissaoVisualizacaoPlanejamento PermissaoVisualizacaoPlanejamento { get; private set; } = permissaoVisualizacaoPlanejamento;

        public DomainEventCollection AlterarPermissaoPlanejamento(PermissaoPlanejamento novaPermissao) =>
            Alteracao.Aplicar(PermissaoPlanejamento, novaPermissao, valor => PermissaoPlanejamento = valor);

        public DomainEventCollection AlterarPermissaoVisualizacaoPlanejamento(PermissaoVisualizacaoPlanejamento novaPermissao) =>
            Alteracao.Aplicar(PermissaoVisualizacaoPlanejamento, novaPermissao, valor => PermissaoVisualizacaoPlanejamento = valor);
    }

    public interface RepositorioFrenteTrabalho : RepositorioNomeado<FrenteTrabalho, IdentidadeFrenteTrabalho>;
}
