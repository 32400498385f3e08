/*
 * Registers a new vehicle, either with an identity the repository generates or with one supplied
 * by the caller. Both entry points wrap the request in Atributos and run the same pre-validation.
 * That step stops at the first of these problems it finds: a name already in use, an unknown
 * company or an unknown fleet. They then share a private step that builds the Veiculo and adds it
 * inside a unit of work. Failures come back as events, and success yields a single
 * VeiculoCadastrado.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Veiculos.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.Empresas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoEmpresa;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Extensions;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Veiculos
{
    /// <summary>
    /// One instance serves both commands, and both funnel into the private Handle overload.
    /// </summary>
    internal sealed class CasoUsoCadastrarVeiculo : CommandHandler<CadastrarVeiculo>,
                                                    CommandHandler<CadastrarVeiculoComIdentidade>
    {
        private readonly RepositorioVeiculo repositorioVeiculo;
        private readonly RepositorioEmpresa repositorioEmpresa;
        private readonly RepositorioFrota repositorioFrota;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarVeiculo(RepositorioVeiculo repositorioVeiculo,
                                       RepositorioEmpresa repositorioEmpresa,
                                       RepositorioFrota repositorioFrota,
                                       UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioVeiculo = repositorioVeiculo;
            this.repositorioEmpresa = repositorioEmpresa;
            this.repositorioFrota = repositorioFrota;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarVeiculo request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Empresa, request.Frota, request.Nome);

            // A non-null result means validation failed and holds exactly one error event; null
            // means every check passed.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null)
                return erros;

            // A new identity is requested only after validation passes, so rejected requests never
            // take one from the repository.
            var identidade = await repositorioVeiculo.CriarNovaIdentidade(cancellationToken).NoSync();

            // This resolves to the private four-argument overload, not back to a public handler.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// Here the caller chooses the identity, so a collision check runs in addition to the
        /// shared validation.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarVeiculoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Empresa, request.Frota, request.Nome);
            // Validation runs before the identity check, so a request with both a taken name and a
            // taken identity reports only the name.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros is not null)
                return erros;

            var identidade = new IdentidadeVeiculo(request.Identidade);

            bool identidadeEncontrada = await repositorioVeiculo.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeVeiculoJaExiste(request.Identidade));

            // The request is passed where a CadastrarVeiculo is expected, which compiles only
            // because this command type can be used as one.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        /// <summary>
        /// The checks run in a fixed order and return at the first failure, so at most one error
        /// event is produced.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioVeiculo.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeVeiculoJaExiste(atributos.Nome.Valor));

            bool empresaFoiEncontrada = await repositorioEmpresa.Existe(atributos.Empresa, cancellationToken).NoSync();
            if (!empresaFoiEncontrada)
                return Resultado.Evento(new EmpresaNaoEncontrada(atributos.Empresa.Valor));

            bool frotaFoiEncontrada = await repositorioFrota.Existe(atributos.Frota, cancellationToken).NoSync();
            if (!frotaFoiEncontrada)
                return Resultado.Evento(new FrotaNaoEncontrada(atributos.Frota.Valor));

            // A null return, not an empty list, signals success; callers test for null.
            return null;
        }

        /// <summary>
        /// Shared final step: it assumes validation has already passed and writes without checking
        /// again.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeVeiculo identidade,
                                                             Atributos atributos, CadastrarVeiculo request,
                                                             CancellationToken cancellationToken)
        {
            var veiculo = new Veiculo(identidade, atributos.Nome, atributos.Empresa, atributos.Frota);

            // The add runs in a unit of work that is begun, used and committed in that order; an
            // exception from Adicionar skips Commit.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioVeiculo.Adicionar(
                    veiculo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event values are read back from the created aggregate, not from the request.
            return Resultado.Evento(new VeiculoCadastrado(veiculo.Identidade.Valor, veiculo.Nome.Valor, veiculo.Empresa.Valor, veiculo.Frota.Valor));
        }

        /// <summary>
        /// Turns the raw request integers and name into domain value objects once, so validation
        /// and creation use the same instances.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeEmpresa Empresa;
            public readonly IdentidadeFrota Frota;
            public readonly NomeEntidade Nome;

            public Atributos(int empresa, int frota, string nome)
            {
                Empresa = new IdentidadeEmpresa(empresa);
                Frota = new IdentidadeFrota(frota);
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
