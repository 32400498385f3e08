/*
 * Models a device as a named aggregate owned by a company and optionally assigned to a work front;
 * both links change only through methods that pass old value, new value and setter to
 * Alteracao.Aplicar and return its events.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoDispositivo
{
    public sealed class Dispositivo(IdentidadeDispositivo identidade, NomeEntidade nome, IdentidadeEmpresa empresa)
        : AgregadoNomeado<IdentidadeDispositivo>(identidade, nome)
    {
        public IdentidadeEmpresa Empresa { get; private set; } = empresa;

        /// <summary>
        /// Null until AlterarFrenteTrabalho is called, since the constructor leaves it out.
        /// </summary>
        public IdentidadeFrenteTrabalho FrenteTrabalho { get; private set; }

        public DomainEventCollection ReassociarEmpresa(IdentidadeEmpresa novaEmpresa) => Alteracao.Aplicar(Empresa, novaEmpresa, valor => Empresa = valor);

        public DomainEventCollection AlterarFrenteTrabalho(IdentidadeFrenteTrabalho novaFrenteTrabalho) =>
            Alteracao.Aplicar(FrenteTrabalho, novaFrenteTrabalho, valor => FrenteTrabalho = valor);
    }

    public interface RepositorioDispositivo : RepositorioNomeado<Dispositivo, IdentidadeDispositivo>;
}
